/*
 * Base for props placed in the block grid. It loads its prefab and lifetime from the block sheet
 * row for its key, sends the collider's trigger-enter events to an overridable handler, and
 * enlarges its sprite for a counted number of frames. It removes itself when its remaining
 * lifetime reaches zero or it has been touched.
 */
using UnityEngine;

public abstract class BaseProp : BounceEntity 
{
    protected BlockRowData _rowData;
    protected Trigger2DDivertor _trigger2DDivertor;
    protected int _entityType;
    protected int _propExist;
    protected bool _isTouch;

    private Vector2 _normalSize = Vector2.zero; //砖块正常的尺寸
    protected int _scaleCount = -1;

    public BaseProp(int key, int row, int column, int entityType, GamingScene scene) : base(row, column, scene)
    {
        _entityType = entityType;
        _rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BlockSheetData>(string.Empty).GetRowData(key);
        if (_rowData != null)
        {
            LoadGameObject(_rowData.resPath, false);
            // A deadLine of 0 or less gives 99. If the sheet has no row for the key, _propExist
            // stays 0, so the first UpdateRowState destroys the prop.
            _propExist = _rowData.deadLine > 0 ? _rowData.deadLine : 99;
        }
    }

    public BlockRowData rowData
    {
        get { return _rowData; }
    }
    public int entityType
    {
        get { return _entityType; }
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();

        if (loadGameobject != null)
        {
            loadGameobject.layer = MyDefine.LayerBallProp;
            if (spriteRenderer != null) {
                _normalSize = spriteRenderer.size;
            }

            if (collider2D != null)
            {
                _trigger2DDivertor = collider2D.gameObject.AddComponent<Trigger2DDivertor>();
                _trigger2DDivertor.onTriggerEnter2D += OnTriggerEnter2D;
            }
        }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();

        // A count of 3 enlarges the sprite to 1.1 times its normal size for two updates; on the
        // third it reaches 0, the size is restored and the count returns to -1, meaning idle.
        if (_scaleCount > 0 && spriteRenderer != null) {
            _scaleCount--;
            if (_normalSize != Vector2.zero) {
                spriteRenderer.size = _normalSize * 1.1f;
            }
            if (_scaleCount == 0) {
                spriteRenderer.size = _normalSize;
                _scaleCount = -1;
            }
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {

    }

    public virtual void ShowNormalDeadEffect()
    {
    }

    public override void DoDestroy()
    {
        // The normal size is restored and the trigger handler unhooked before base destruction, so
        // no trigger event reaches this prop afterwards.
        if (spriteRenderer != null) {
            spriteRenderer.size = _normalSize;
        }

        if (_trigger2DDivertor != null)
        {
            _trigger2DDivertor.onTriggerEnter2D -= OnTriggerEnter2D;
            GameObject.Destroy(_trigger2DDivertor);
            _trigger2DDivertor = null;
        }

        base.DoDestroy();
    }
    public override void SaveData(int key, int currentScore)
    {
    }

    public override void UpdateRowState()
    {
        base.UpdateRowState();
        if (_propExist <= 0 || _isTouch)
        {
            DoDestroy();
        }
    }
}
