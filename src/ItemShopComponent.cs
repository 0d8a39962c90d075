using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ball skin in the shop: its sprite, a lock with the price while locked, and a mark on the
/// skin in use. A click is handed to the panel.
/// </summary>
public class ItemShopComponent : WPoolUIComponent
{
    private BallRowData _rowData;
    private Action<BallRowData> _onClick;

    private Image _img_ball;
    private GameObject _img_lock;
    private GameObject _img_select;
    private Text _text_price;

    public ItemShopComponent(BallRowData rowData, RectTransform parentRectTf, Action<BallRowData> onClick) : base("item_shop_component", parentRectTf)
    {
        _rowData = rowData;
        _onClick = onClick;

        Button button = GetComponentInNode<Button>("item_shop_component");
        _img_ball = GetComponentInNode<Image>("Image_ball");
        _img_lock = GetComponentInNode<RectTransform>("Image_lock").gameObject;
        _img_select = GetComponentInNode<RectTransform>("Image_select").gameObject;
        _text_price = GetComponentInNode<Text>("Text_price");

        // The sprite is named after the ball's bundle, e.g. ".../balls/ball_7.prefab.bundle" gives "7".
        string spriteName = _rowData.resPath.Replace(MyDefine.StartPathName, string.Empty).Replace(MyDefine.EndPathName, string.Empty);
        _img_ball.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_Atlas, spriteName);

        button.onClick.AddListener(OnClick);

        UpdateItemState();
    }

    /// <summary>
    /// Lock and price while locked; the mark when this is the ball in use (10001 until one is chosen).
    /// </summary>
    public void UpdateItemState()
    {
        bool isLocked = !DataRecord.IsUnLockBall(_rowData.key);
        _img_lock.SetActive(isLocked);
        _text_price.text = isLocked ? _rowData.price.ToString() : string.Empty;
        _img_select.SetActive(PlayerPrefs.GetInt(PlayerPrefsKey.PresentBallKey.ToString(), 10001) == _rowData.key);
    }

    private void OnClick()
    {
        _onClick(_rowData);
    }
}
