/// <summary>
/// Base for logic objects driven by per-frame Do* calls. DoDestroy runs DoClean and sets
/// isDestroyed the first time; any later call only logs an error, so overrides reaching the base
/// twice trigger that log.
/// </summary>
public abstract class WLogic
{
    protected WLogic()
    { }

    private bool _isDestroyed;
    public bool isDestroyed
    {
        get { return _isDestroyed; }
    }

	public virtual void DoUpdate()
	{}

	public virtual void DoFixedUpdate()
	{}

	public virtual void DoLateUpdate()
	{}

	public virtual void DoOnGUI()
	{}

	public virtual void DoClean()
	{}

	public virtual void DoDestroy()
	{
        if (!_isDestroyed)
        {
            this.DoClean();
            _isDestroyed = true;
        }
        else
        {
            UnityEngine.Debug.LogError("WLogic 已经销毁过~");
        }
	}

    public virtual void DoOnDrawGizmos()
	{}

}
