/*
 * A prop that, when touched by anything outside the fail-check layer, shows and restarts its
 * shexian animation, hits blocks in its column through the scene and plays its hit sound. The
 * animator is found once when the object loads and stays hidden until the first touch. It is
 * hidden again on destroy. A touch from the fail-check layer destroys the prop, and each row
 * update lowers _propExist first.
 */
using UnityEngine;

public class RaycastPropC : BaseProp
{
    private Animator _animator;
    public RaycastPropC(int row, int column, GamingScene scene)
        : base(10011, row, column, MyDefine.RaycastPropC, scene)
    {

    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            // Searches inactive children too, so the hidden beam node is found; only the first
            // node named shexian is used.
            Transform[] ts = loadGameobject.transform.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < ts.Length; ++i)
            {
                if (ts[i].gameObject.name == "shexian")
                {
                    _animator = ts[i].GetComponent<Animator>();
                    if (_animator != null)
                    {
                        _animator.gameObject.SetActive(false);
                    }
                    break;
                }
            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.gameObject.layer != MyDefine.LayerFailCheck)
        {
            _isTouch = true;
            if (_animator != null)
            {
                if (!_animator.gameObject.activeSelf)
                {
                    _animator.gameObject.SetActive(true);
                }
                // Replaying from time 0 restarts the beam on every touch.
                _animator.Play("shexian", 0, 0);
            }
            ownerScene.HitBlocksByColumn(column);
            WEntry.instance.GetManager<WAudioManager>().Play(_rowData.hitaudio);

            if (_scaleCount < 0)
            {
                _scaleCount = 3;
            }
        }
        else
        {
            DoDestroy();
        }
    }

    public override void DoDestroy()
    {
        if (_animator != null)
        {
            _animator.gameObject.SetActive(false);
        }
        base.DoDestroy();
    }

    public override void UpdateRowState()
    {
        _propExist--;
        base.UpdateRowState();
    }
}
