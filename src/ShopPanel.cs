using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ball skin shop. Lists the skins of BallSheetData; a locked skin is bought with coins (too few
/// opens ADTipsPanel), an unlocked one is chosen as the ball of the next stage. Back closes it to
/// the panel under it.
/// </summary>
public class ShopPanel : CPanel
{
    private Text _text_title;
    private Text _text_coins;
    private RectTransform _content;

    private List<ItemShopComponent> _itemList = new List<ItemShopComponent>();

    private int _columnMax = 3;
    private Vector2 _itemSize = new Vector2(300, 300);

    public ShopPanel() : base("shop_panel")
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _text_title = GetComponentInNode<Text>("Text_shop_title");
        _text_coins = GetComponentInNode<Text>("Text_coins");
        _content = GetComponentInNode<RectTransform>("Content");

        GetComponentInNode<Button>("Button_back").onClick.AddListener(OnClose);

        DataSingleton.Instance.onUpdateCoinText += OnUpdateCoins;
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _text_title.text = WTools.GetLanguageText(112001, currentLanguage);
    }

    /// <summary>
    /// The items are built on the first open, in sheet order, _columnMax to a row; later opens
    /// refresh their state.
    /// </summary>
    public override void Open(bool direct = false, params object[] args)
    {
        if (_itemList.Count == 0)
        {
            List<BallRowData> rows = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().rows;
            for (int i = 0, count = rows.Count; i < count; i++)
            {
                ItemShopComponent item = new ItemShopComponent(rows[i], _content, OnItemClick);
                item.rectTf.anchoredPosition = new Vector2((i % _columnMax - (_columnMax - 1) / 2f) * _itemSize.x, -(i / _columnMax + 1) * _itemSize.y);
                _itemList.Add(item);
            }
            _content.sizeDelta = new Vector2(_content.sizeDelta.x, _itemSize.y * Mathf.CeilToInt(rows.Count / (float)_columnMax));
        }
        else
        {
            UpdateItems();
        }

        _text_coins.text = DataSingleton.Instance.GameCoin.ToString();

        base.Open(direct, args);
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        OnClose();
    }

    private void UpdateItems()
    {
        for (int i = 0, count = _itemList.Count; i < count; i++)
        {
            _itemList[i].UpdateItemState();
        }
    }

    /// <summary>
    /// A locked skin is bought for its price first (CostCoins opens ADTipsPanel when coins are
    /// short); the skin is then the one in use, read by BallMgr when the next stage starts.
    /// </summary>
    private void OnItemClick(BallRowData rowData)
    {
        if (!DataRecord.IsUnLockBall(rowData.key))
        {
            if (!DataSingleton.Instance.CostCoins(rowData.price))
            {
                return;
            }
            DataRecord.UnLockedBall(rowData.key);
            MagicSDKUtil.MagicOnEvent(MyDefine.Shop_Buy_Theme);
        }
        PlayerPrefs.SetInt(PlayerPrefsKey.PresentBallKey.ToString(), rowData.key);
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.SKIN_AUDIO);
        UpdateItems();
    }

    private void OnUpdateCoins(int coins)
    {
        _text_coins.text = coins.ToString();
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType());
    }
}
