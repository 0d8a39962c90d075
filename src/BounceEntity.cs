/*
 * Base entity for objects placed on the grid. It stores the row and column, keeps the owning scene
 * and its GamingCamera, and caches the loaded object's SpriteRenderer between InitGameObject and
 * CleanGameObject. It supplies BounceEntityMachine as its machine and leaves SaveData and
 * UpdateRowState as empty hooks.
 */
using UnityEngine;

public class BounceEntity : WEntity 
{
    protected int _row;
    protected int _column;

    private GameScene _ownerScene;
    private GamingCamera _gamingCamera;
    private SpriteRenderer _spriteRender;

    public BounceEntity(int row, int column, GameScene scene) : base(WEntry.instance.GetLogic<WEntityPool>(), false, null)
    {
        _ownerScene = scene;
        _row = row;
        _column = column;
        if (scene != null)
        {
            // With a null scene, gamingCamera stays null.
            _gamingCamera = scene.GetCamera<GamingCamera>();
        }
        transform.gameObject.layer = LayerMask.NameToLayer("Default");
    }

    public virtual int row
    {
        get { return _row; }
    }
    public virtual int column
    {
        get { return _column; }
    }

    public GamingScene ownerScene
    {
        // The scene is stored as a GameScene and cast on each read; an explicit cast of a
        // non-GamingScene instance throws InvalidCastException.
        get { return (GamingScene)_ownerScene; }
    }

    public GamingCamera gamingCamera
    {
        get { return _gamingCamera; }
    }

    public SpriteRenderer spriteRenderer
    {
        get { return _spriteRender; }
    }

    protected override void CleanGameObject()
    {
        _spriteRender = null;

        base.CleanGameObject();
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            _spriteRender = loadGameobject.GetComponent<SpriteRenderer>();
        }
    }

    protected override WEntityMachine CreateMachine()
    {
        return new BounceEntityMachine(this);
    }

    public virtual void SaveData(int key, int currentScore)
    {

    }

    public virtual void UpdateRowState()
    {

    }
}
