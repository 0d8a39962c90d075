/*
 * Base for every block: it loads its look from the block sheet by key, counts its number down on
 * each ball hit, and destroys itself with an effect and a score when the number reaches zero. A
 * Collision2DDivertor added to the collider forwards hits to OnCollisionEnter2D, which plays the
 * hit sound, decrements number through its setter and starts a short size pulse that DoUpdate
 * plays out. The setter keeps the text and colour in step with the value. Colours come from a
 * static cache built from the colour sheet on first use and shared by all blocks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏中所有砖块的父类
/// </summary>
public class BaseBlock : BounceEntity
{
    #region 全局字段
    /// <summary>
    /// 砖块的编号
    /// </summary>
    private int _number;

    /// <summary>
    /// 砖块的行数据
    /// </summary>
    private BlockRowData _rowData;

    /// <summary>
    /// 砖块的UI显示
    /// </summary>
    private BlockUIComponent _uiInfo;

    /// <summary>
    /// 碰撞接收器
    /// </summary>
    private Collision2DDivertor _collision2DDivertor;

    /// <summary>
    /// 砖块的种类
    /// </summary>
    protected int _entityType;

    /// <summary>
    /// 砖块管理器
    /// </summary>
    private BaseBlockMgr _blockMgr;

    /// <summary>
    /// 初始的尺寸（默认为0）
    /// </summary>
    private Vector2 _normalSize = Vector2.zero;

    /// <summary>
    /// 是否需要放大砖块了
    /// </summary>
    private int scaleCount = -1;
    #endregion

    #region 全局属性
    /// <summary>
    /// 砖块的编号
    /// </summary>
    public int number
    {
        get { return _number; }
        set
        {
            // Every change goes through here: the text and colour update, and the block dies once
            // the value reaches 0 or below while it is still alive.
            _number = value;
            _uiInfo.num_text.text = value.ToString();
            if (spriteRenderer != null)
            {
                spriteRenderer.color = GetColor(_number, _blockMgr.presentHighestNum);
            }
            //砖块销毁
            if (_number <= 0 && isDestroyed == false)
            {
                Deal2DeadAndCalScore();
            }
        }
    }

    /// <summary>
    /// 砖块的行数据
    /// </summary>
    public BlockRowData rowDate
    {
        get { return _rowData; }
    }

    /// <summary>
    /// 砖块的UI显示
    /// </summary>
    public BlockUIComponent uiInfo
    {
        get { return _uiInfo; }
    }

    /// <summary>
    /// 砖块的种类
    /// </summary>
    public int entityType
    {
        get { return _entityType; }
    }

    /// <summary>
    /// 砖块管理器
    /// </summary>
    protected BaseBlockMgr blockMgr
    {
        get { return _blockMgr; }
    }
    #endregion

    /// <summary>
    /// 砖块的构造函数
    /// </summary>
    /// <param name="number">编号</param>
    /// <param name="row">行数</param>
    /// <param name="column">列数</param>
    public BaseBlock(int number, int row, int column, int entityType, BaseBlockMgr blockMgr, GameScene scene, int key)
        : base(row, column, scene)
    {
        _number = number;
        _entityType = entityType;
        _blockMgr = blockMgr;
        _rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BlockSheetData>().GetRowData(key);
        // Without a sheet row for key, no object is loaded, but the UI component is still created.
        if (_rowData != null)
        {
            LoadGameObject(_rowData.resPath);
        }
        _uiInfo = new BlockUIComponent(this);
    }

    #region 初始化函数
    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (spriteRenderer != null)
        {
            spriteRenderer.color = GetColor(_number, _blockMgr.presentHighestNum);
            // The original sprite size is saved so the hit pulse can scale from it and restore it
            // exactly.
            _normalSize = spriteRenderer.size;
        }
        if (collider2D != null)
        {
            collider2D.gameObject.layer = MyDefine.LayerBlock;
            // Collisions arrive through this added component; DoDestroy unsubscribes and removes
            // it.
            _collision2DDivertor = collider2D.gameObject.AddComponent<Collision2DDivertor>();
            _collision2DDivertor.onCollisionEnter2D += OnCollisionEnter2D;
        }
    }
    #endregion

    #region 游戏循环
    /// <summary>
    /// 逻辑更新
    /// </summary>
    public override void DoUpdate()
    {
        base.DoUpdate();
        // A hit sets scaleCount to 3, and each update counts down while drawing the sprite 10%
        // larger than _normalSize. On reaching 0 it restores the size in the same update and idles
        // at -1, so only two updates show the enlarged size. Scaling _normalSize rather than the
        // current size keeps repeated hits from compounding.
        if (scaleCount > 0 && spriteRenderer != null)
        {
            scaleCount--;
            if (_normalSize != Vector2.zero)
            {

                spriteRenderer.size = _normalSize * 1.1f;
            }
            if (scaleCount == 0)
            {
                spriteRenderer.size = _normalSize;
                scaleCount = -1;
            }
        }
    }
    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        // The sound plays before the decrement because the decrement can destroy the block, and
        // DoDestroy clears _rowData.
        WEntry.instance.GetManager<WAudioManager>().Play(_rowData.hitaudio);
        number--;
        // A hit during a running pulse does not restart it.
        if (scaleCount < 0)
        {
            scaleCount = 3;
        }
    }

    /// <summary>
    /// 立即销毁该方块
    /// </summary>
    public override void DoDestroy()
    {
        // Writes _number directly rather than through the setter, so clearing the value cannot
        // trigger another death.
        _rowData = null;
        _number = 0;
        scaleCount = 3;
        _uiInfo.DoDestroy();
        _uiInfo = null;
        if (spriteRenderer != null)
        {
            spriteRenderer.size = _normalSize;
        }
        if (_collision2DDivertor != null)
        {
            _collision2DDivertor.onCollisionEnter2D -= OnCollisionEnter2D;
            GameObject.Destroy(_collision2DDivertor);
            _collision2DDivertor = null;
        }
        base.DoDestroy();
    }
    #region 内部功能函数
    /// <summary>
    /// 处理砖块的销毁和加分项
    /// </summary>
    protected virtual void Deal2DeadAndCalScore()
    {
        // The effect is shown first because it reads rowDate, which DoDestroy nulls; each
        // destroyed block scores 10.
        ShowNormalDeadEffect();
        blockMgr.CalculateCrashedScore(10, false);
        DoDestroy();
    }

    /// <summary>
    /// 显示正常死亡的特效
    /// </summary>
    public void ShowNormalDeadEffect()
    {
        WEffect effect = new WEffect(rowDate.hiteffect, null, null);
        effect.transform.position = transform.position;
        ownerScene.AddEffect(effect);
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BLOCKDIE_AUDIO);
    }
    #endregion
    #endregion
    #region IWOrm接口
    /// <summary>
    /// 储存数据
    /// </summary>
    /// <param name="key"></param>
    public override void SaveData(int key, int currentScore)
    {
    }
    /// <summary>
    /// 表格加载
    /// </summary>
    public override void UpdateRowState()
    {
        base.UpdateRowState();
    }
    #endregion

    #region 其他游戏功能函数
    /// <summary>
    /// 重新设定砖块的颜色
    /// </summary>
    public void UpdateBlockColor()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = GetColor(_number, _blockMgr.presentHighestNum);
        }
    }
    #region 砖块颜色相关
    private static Dictionary<int, Color> _range2ColorDict = new Dictionary<int, Color>();
    private static List<int> _rangeList = new List<int>();
    private static List<int> _contentList = new List<int>();

    public static Color GetColor(int number, int highestNum)
    {
        // Built on first call and shared by all blocks. Only the first sheet row for each range
        // value is kept, and ranges are sorted ascending. This overload also stores the middle
        // ranges, without the lowest and highest, in _contentList.
        if (_range2ColorDict.Count == 0)
        {
            foreach (var rowData in WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<ColorSheetData>().key2RowDataDict.Values)
            {
                if (_rangeList.Contains(rowData.range) == false)
                {
                    _rangeList.Add(rowData.range);
                    _range2ColorDict.Add(rowData.range, rowData.color);
                }
            }
            _rangeList.Sort();
            for (int i = 1; i < _rangeList.Count - 1; i++)
            {
                _contentList.Add(_rangeList[i]);
            }
            _contentList.Sort();
        }
        Color tmpColor;
        // The block holding the highest number gets the top colour. This is checked before the
        // low-value rule, so a highest of 3 still gets the top colour.
        if (number == highestNum)
        {
            tmpColor = _range2ColorDict[_rangeList[_rangeList.Count - 1]];
            return tmpColor;
        }
        // Values of 3 or less use the lowest range's colour.
        if (number <= 3)
        {
            tmpColor = _range2ColorDict[_rangeList[0]];
        }
        else
        {
            int gap = highestNum - number;
            // A value above the highest would give a negative gap; it is logged and treated as gap
            // 0, which is the colour just below the top.
            if (gap < 0)
            {
                Debug.LogError("highestNum = " + highestNum + "number = " + number + "rate = " + gap);
                gap = 0;
            }
            // Each gap of 5 below the highest value steps one colour down from the top middle
            // colour; for example highest 40 and value 28 give gap 12, so needPos = 1 + 2 = 3.
            int needPos = 1 + gap / 5;

            // Large gaps wrap around modulo the middle-range count, keeping needPos within the
            // middle ranges, so colours repeat for blocks far below the highest value.
            if (needPos > _contentList.Count)
            {
                // With five ranges there are three middle ones, so needPos 5 wraps to 1 + 4 % 3 =
                // 2.
                needPos = 1 + (needPos - 1) % (_contentList.Count);
            }

            // needPos 1..n picks from the second-highest range downward, so this path never
            // returns the lowest or the top colour.
            tmpColor = _range2ColorDict[_rangeList[_rangeList.Count - 1 - needPos]];
        }
        return tmpColor;
    }
    public static Color GetColor(int number)
    {
        if (_range2ColorDict.Count == 0)
        {
            foreach (var rowData in WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<ColorSheetData>().key2RowDataDict.Values)
            {
                if (_rangeList.Contains(rowData.range) == false)
                {
                    _rangeList.Add(rowData.range);
                    _range2ColorDict.Add(rowData.range, rowData.color);
                }
            }
            _rangeList.Sort();
        }
        // The value wraps by the largest range, so colours cycle. The loop runs from the top down
        // and leaves max at the lowest range not below the value and min at the range beneath it.
        int tmpNumber = (number % _rangeList[_rangeList.Count - 1]);
        Color tmpColor;
        int min = 0;
        Color minColor = _range2ColorDict[_rangeList[0]];
        int max = 0;
        Color maxColor = _range2ColorDict[_rangeList[_rangeList.Count - 1]];
        for (int i = _rangeList.Count - 1; i >= 0; i--)
        {
            if (tmpNumber <= _rangeList[i])
            {
                if ((i - 1) >= 0)
                {
                    min = _rangeList[i - 1];
                    minColor = _range2ColorDict[min];
                }
                else
                {
                    min = _rangeList[i];
                    minColor = _range2ColorDict[min];
                }
            }
            if (tmpNumber <= _rangeList[i])
            {
                max = _rangeList[i];
                maxColor = _range2ColorDict[max];
            }
        }
        tmpColor = minColor;
        if (minColor != maxColor)
        {
            // Blends between the two: with ranges 5, 10 and 20 and number 13, min is 10 and max is
            // 20, so t = 3 / 10 = 0.3. In the lowest range, min and max coincide and its colour is
            // used unchanged.
            tmpColor = Color.Lerp(minColor, maxColor, (float)(tmpNumber - min) / (max - min));
        }
        // Alpha is forced to 1 so sheet colours and blends are always opaque.
        tmpColor.a = 1.0f;
        return tmpColor;
    }
    #endregion
    #endregion
}
