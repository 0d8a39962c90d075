/*
 * Shows the stage-select grid: a vertical ScrollRect of stage tiles in rows of _columnMax, with
 * the coin count and an unlocked-stage counter above it. The first Open builds the tiles through
 * InitScrollRect, and later Opens redraw the tiles already built. If there are more rows than the
 * visible rows plus _hideRowCount spare rows on each side, only that band of rows exists at one
 * time. OnScrollRectValueChange turns the scroll offset into a row index. OnItemListChange then
 * moves tiles between _dictToShowingItem, which is keyed by 1-based row, and the tempItemList
 * pool, rebinding each moved tile to new level data.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using XFramework;

public class ChallengePanel : CPanel
{
    private Text _text_challenge_title;
    private Text _text_coins;
    private Text _text_stage;
    private Button _button_back;
    private Button _btn_openshop;

    /// <summary>
    /// Set by the first Open, so InitScrollRect builds the grid only once for each panel instance.
    /// </summary>
    private bool _isInitFinished;

    private ScrollRect _scrollRect;
    private RectTransform _content;

    private RectTransform _hideContent;
    private RectTransform _viewRect;

    /// <summary>
    /// Rows kept built above and below the visible rows, so the band holds _showRowCount + 2 *
    /// _hideRowCount rows.
    /// </summary>
    public int _hideRowCount = 3;
    /// <summary>
    /// Total rows, ceil(levels / _columnMax): 50 levels over 4 columns give 13.
    /// </summary>
    public int _itemAllRowCount;
    public int _columnMax = 4;

    /// <summary>
    /// Tiles now placed, keyed by 1-based row number; each list holds up to _columnMax tiles, and
    /// the last row can hold fewer.
    /// </summary>
    private Dictionary<int, List<ItemStageComponent>> _dictToShowingItem = new Dictionary<int, List<ItemStageComponent>>();
    /// <summary>
    /// Hidden tiles taken off rows that left the band; OnItemListChange takes from the front of
    /// this list before it creates new tiles.
    /// </summary>
    private List<ItemStageComponent> tempItemList = new List<ItemStageComponent>();

    private Vector2 _standSize = new Vector2(130, 130);
    private int _showRowCount;
    public RectOffset _itemPadding = new RectOffset(20, 20, 20, 20);
    /// <summary>
    /// Cell size is _standSize plus padding: 130 + 20 + 20 = 170 on each axis with the defaults.
    /// </summary>
    private Vector2 _itemSize;

    private List<LevelInfoRowData> _levelInfoDataList = new List<LevelInfoRowData>();
    /// <summary>
    /// Row index of the band last laid out; OnItemListChange returns early when it is asked for the
    /// same index.
    /// </summary>
    private int lastIndex = 0;

    public ChallengePanel()
        : base("challenge_panel")
    {

    }

    public override void DoStart()
    {
        base.DoStart();

        _text_challenge_title = GetComponentInNode<Text>("Text_challenge_title");
        _button_back = GetComponentInNode<Button>("Button_back");

        _text_coins = GetComponentInNode<Text>("Text_coins");
        _text_stage = GetComponentInNode<Text>("Text_levelTips");
        _btn_openshop = GetComponentInNode<Button>("Button_openshop");

        _scrollRect = GetComponentInNode<ScrollRect>("ScrollView");
        _content = GetComponentInNode<RectTransform>("Content");

        _hideContent = GetComponentInNode<RectTransform>("_hideContent");

        _viewRect = GetComponentInNode<RectTransform>("Viewport");

        _btn_openshop.onClick.AddListener(OnOpenShop);
        _button_back.onClick.AddListener(OnClose);

        // Removed again in DoDestroy, since the singleton's event would otherwise keep calling
        // into this panel.
        DataSingleton.Instance.onUpdateCoinText += OnUpdateCoins;
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        if (!_isInitFinished)
        {
            _isInitFinished = true;

            InitScrollRect();
        }
        else
        {
            // Unlock counts and stars may have changed since the last showing, so every placed
            // tile redraws its state; pooled tiles redraw later, when they are rebound.
            foreach (var itemList in _dictToShowingItem.Values)
            {
                for (int i = 0, length = itemList.Count; i < length; i++)
                {
                    if (itemList[i] != null && !itemList[i].isDestroyed)
                    {
                        itemList[i].UpdateItemState();
                    }
                }
            }
        }

        // Reads as, for example, Stage:30/50, which is unlocked stages over all levels.
        _text_stage.text = "Stage:" + DataRecord.UnlockStageCount.ToString() + "/" + DataSingleton.Instance.levelInfoDataList.Count.ToString();
        // Reset so the equal-index check in OnItemListChange doesn't skip the call below, unless
        // the index works out to 0.
        lastIndex = 0;

        // Row holding the last unlocked stage: 30 unlocked stages over 4 columns give ceil(7.5) =
        // 8.
        int rowCount = Mathf.CeilToInt(DataRecord.UnlockStageCount / (float)_columnMax);

        // Scrolls only when that row lies past half the visible rows. With 30 unlocked, 6 visible
        // rows and 170-unit cells, the offset is 170 * ceil(7.5 - 3) = 850, which brings that row
        // near the middle of the view.
        if (rowCount > _showRowCount * 0.5f)
        {
            _content.anchoredPosition = new Vector2(_content.anchoredPosition.x, _itemSize.y * Mathf.CeilToInt(DataRecord.UnlockStageCount / (float)_columnMax - _showRowCount * 0.5f));
        }

        // Converts the scroll offset into a whole row count, rounding up, so the tile band matches
        // the position just set. Only a recycling list moves its band: with every row built and no
        // scroll listener, rows taken away here would never come back.
        int index = Mathf.CeilToInt(_content.anchoredPosition.y / _itemSize.y);
        if (_itemAllRowCount > _showRowCount + _hideRowCount * 2)
        {
            OnItemListChange(index);
        }

        // Reads the coins directly as well as through OnUpdateCoins, so the text is current on
        // every showing.
        _text_coins.text = DataSingleton.Instance.GameCoin.ToString();

        WEntry.instance.GetManager<GameUIManager>().ClosePanel(new Type[] { GetType() }, true);

        base.Open(direct, args);
    }

    protected override void Closed()
    {
        // Stops any fling, so scroll inertia doesn't carry the content away from the zero position
        // set below.
        _scrollRect.velocity = Vector3.zero;
        // Lays out the band for row 1 to match the top position the content is reset to next; this
        // does nothing if lastIndex is already 1.
        OnItemListChange(1);
        _content.anchoredPosition = Vector2.zero;
        base.Closed();
    }

    public override void DoDestroy()
    {
        // Detaches the recycling listener before the tiles it works on are destroyed.
        _scrollRect.onValueChanged.RemoveAllListeners();

        _scrollRect.velocity = Vector3.zero;
        _content.anchoredPosition = Vector2.zero;

        // Placed tiles and pooled tiles sit in separate collections, so both are walked; tiles
        // already marked isDestroyed are skipped.
        foreach (List<ItemStageComponent> list in _dictToShowingItem.Values)
        {
            for (int i = 0, length = list.Count; i < length; i++)
            {
                if (list[i] != null && !list[i].isDestroyed)
                {
                    list[i].DoDestroy();
                }
            }
        }

        _dictToShowingItem.Clear();

        for (int i = 0, length = tempItemList.Count; i < length; i++)
        {
            if (tempItemList[i] != null && !tempItemList[i].isDestroyed)
            {
                tempItemList[i].DoDestroy();
            }
        }

        tempItemList.Clear();
        _levelInfoDataList.Clear();

        DataSingleton.Instance.onUpdateCoinText -= OnUpdateCoins;

        base.DoDestroy();
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        // The back key takes the same route as the back button, returning to HomePanel.
        OnClose();
    }

    private void OnUpdateCoins(int coins)
    {
        if (_text_coins != null)
        {
            _text_coins.text = coins.ToString();
        }
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<GameUIManager>().ClosePanel<ChallengePanel>();
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<HomePanel>();
    }

    private void OnOpenShop()
    {
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<ShopPanel>();
    }

    /// <summary>
    /// Builds the first band of rows and sizes the content to hold every row, so scrolling covers
    /// the full list even when only some rows exist.
    /// </summary>
    private void InitScrollRect()
    {
        _levelInfoDataList = DataSingleton.Instance.levelInfoDataList;
        Debug.LogWarning("_levelInfoDataList = " + _levelInfoDataList.Count);

        _itemAllRowCount = Mathf.CeilToInt(_levelInfoDataList.Count / (float)_columnMax);

        _itemSize = _standSize;
        _itemSize.x += _itemPadding.left + _itemPadding.right;
        _itemSize.y += _itemPadding.top + _itemPadding.bottom;

        // Rows that fit in the viewport. rect.y is minus the height times the pivot's y, so a top
        // pivot and a height of 1000 give ceil(1000 / 170) = 6.
        _showRowCount = Mathf.CeilToInt(Mathf.Abs(_viewRect.rect.y) / _itemSize.y);

        // Content height covers all rows: 13 rows at 170 units give 2210.
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, _itemSize.y * _itemAllRowCount);

        // Builds the whole band, 6 + 3 * 2 = 12 rows in the example, or every row when there are
        // no more rows than that. Here 13 rows exceed 12, so recycling turns on.
        int itemCountNeedToShow = _itemAllRowCount > _showRowCount + _hideRowCount * 2 ? _showRowCount + _hideRowCount * 2 : _itemAllRowCount;

        for (int i = 1; i <= itemCountNeedToShow; i++)
        {
            if (i <= 0 || i > _itemAllRowCount)
            {
                return;
            }

            if (!_dictToShowingItem.ContainsKey(i))
            {
                List<ItemStageComponent> itemList = new List<ItemStageComponent>();

                for (int j = 0; j < _columnMax; j++)
                {
                    // Skips the empty cells of a last row that isn't full.
                    if (_levelInfoDataList.Count > ((i - 1) * _columnMax + j))
                    {
                        ItemStageComponent itemSceneC = new ItemStageComponent(_levelInfoDataList[(i - 1) * _columnMax + j], _content);
                        // Centres the columns on x = 0: with 4 columns of 170, x is -255, -85, 85
                        // and 255. Row i sits at y = -i * 170, so row 1 is one cell below the top.
                        itemSceneC.rectTf.anchoredPosition = new Vector2((j - (_columnMax - 1) / 2f) * _itemSize.x, -i * _itemSize.y);
                        itemList.Add(itemSceneC);
                    }
                }

                _dictToShowingItem.Add(i, itemList);
            }
            else
            {
                Debug.LogError(i + "已经存在！");
            }

        }

        // The scroll listener is added only here, so a short list never recycles and keeps all of
        // its rows.
        if (_itemAllRowCount > _showRowCount + _hideRowCount * 2)
        {
            //启用无限循环

            _scrollRect.onValueChanged.AddListener(OnScrollRectValueChange);

        }
        else
        {
            Debug.Log("_itemAllRowCount 的总数量少于预计数量，不启用无限循环");
        }

        lastIndex = 0;
    }

    private void OnScrollRectValueChange(Vector2 vect)
    {
        // Ignores offsets past either end, such as elastic overscroll: below 0, or more than the
        // content height minus the viewport's sizeDelta.y.
        if (_content.anchoredPosition.y < 0 || _content.anchoredPosition.y > _content.sizeDelta.y - _viewRect.sizeDelta.y)
        {
            Debug.Log("超出范围了，不变化！");
            return;
        }

        // Topmost row touched by the view, rounded up: an offset of 900 gives ceil(5.29) = 6.
        int index = Mathf.CeilToInt(_content.anchoredPosition.y / _itemSize.y);

        OnItemListChange(index);
    }

    /// <summary>
    /// Moves the band of built rows to index. It first hides and pools every row beyond the new
    /// band on the side the view moved away from. It then builds each missing row of the band from
    /// pooled tiles, creating a new tile only when the pool is empty.
    /// </summary>
    private void OnItemListChange(int index)
    {
        if (lastIndex == index)
        {
            return;
        }

        Debug.Log("index =" + index);

        // Band bounds: index 5 with 3 spare rows and 6 visible rows gives a start of 2 and an end
        // of 13.
        int moveToChangeStart = index - _hideRowCount;
        int moveToChangeend = index + _hideRowCount + _showRowCount - 1;

        // When the view has moved down the list, rows with keys below start are released.
        if (lastIndex < index)//从上往下移动
        {
            for (int i = 0; i < moveToChangeStart; i++)
            {
                if (_dictToShowingItem.ContainsKey(i))
                {
                    List<ItemStageComponent> value = null;
                    _dictToShowingItem.TryGetValue(i, out value);

                    _dictToShowingItem.Remove(i);
                    for (int j = 0; j < value.Count; j++)
                    {
                        value[j].HideItem();
                        // Released tiles join the end of the pool, so the oldest released tiles
                        // are reused first.
                        tempItemList.Add(value[j]);
                    }
                }
            }

            // Rows outside 1.._itemAllRowCount and rows already built are skipped.
            for (int i = moveToChangeStart; i < moveToChangeend; i++)
            {
                if (i <= 0 || i > _itemAllRowCount)
                {
                    continue;
                }

                if (!_dictToShowingItem.ContainsKey(i))
                {
                    List<ItemStageComponent> itemList = new List<ItemStageComponent>();

                    for (int j = 0; j < _columnMax; j++)
                    {
                        if (_levelInfoDataList.Count > ((i - 1) * _columnMax + j))
                        {
                            // An empty pool gets one new tile, which the next line takes at once.
                            if (tempItemList.Count == 0)
                            {
                                tempItemList.Add(new ItemStageComponent(_levelInfoDataList[(i - 1) * _columnMax + j], _content));
                            }
                            ItemStageComponent itemScene = tempItemList[0];

                            // Rebinding also redraws the lock and stars, and UpdateItemState makes
                            // the hidden tile visible again.
                            itemScene.UpdateItemSceneRowData(_levelInfoDataList[(i - 1) * _columnMax + j]);
                            itemScene.rectTf.anchoredPosition = new Vector2((j - (_columnMax - 1) / 2f) * _itemSize.x, -i * _itemSize.y);
                            itemList.Add(itemScene);
                            // Removed from the pool only after it is placed in itemList, so each
                            // tile sits in exactly one collection.
                            tempItemList.RemoveAt(0);
                        }

                    }

                    _dictToShowingItem.Add(i, itemList);
                }
            }
        }
        else //从下往上移动
        {
            // When the view has moved back up the list, rows with keys above end are released,
            // scanning down from the last row.
            for (int i = _itemAllRowCount; i > moveToChangeend; i--)
            {
                if (_dictToShowingItem.ContainsKey(i))
                {
                    List<ItemStageComponent> value = null;
                    _dictToShowingItem.TryGetValue(i, out value);

                    _dictToShowingItem.Remove(i);

                    for (int j = 0; j < value.Count; j++)
                    {
                        value[j].HideItem();
                        tempItemList.Add(value[j]);
                    }
                }
            }

            // Builds from the bottom of the band upward and stops before start.
            for (int i = moveToChangeend; i > moveToChangeStart; i--)
            {
                if (i <= 0 || i > _itemAllRowCount)
                {
                    continue;
                }

                if (!_dictToShowingItem.ContainsKey(i))
                {
                    List<ItemStageComponent> itemList = new List<ItemStageComponent>();

                    for (int j = 0; j < _columnMax; j++)
                    {
                        if (_levelInfoDataList.Count > ((i - 1) * _columnMax + j))
                        {
                            if (tempItemList.Count == 0)
                            {
                                tempItemList.Add(new ItemStageComponent(_levelInfoDataList[(i - 1) * _columnMax + j], _content));
                            }
                            ItemStageComponent itemScene = tempItemList[0];
                            itemScene.UpdateItemSceneRowData(_levelInfoDataList[(i - 1) * _columnMax + j]);
                            itemScene.rectTf.anchoredPosition = new Vector2((j - (_columnMax - 1) / 2f) * _itemSize.x, -i * _itemSize.y);
                            itemList.Add(itemScene);
                            tempItemList.RemoveAt(0);
                        }
                    }

                    _dictToShowingItem.Add(i, itemList);
                }
            }
        }

        // Stored last, so an index is laid out only once.
        lastIndex = index;
    }
}
