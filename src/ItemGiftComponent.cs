/*
 * Shows a gift popup with a title, a description, and either a coin amount or a ball skin image,
 * all filled in from an ItemGiftArgs in the constructor. The popup closes when the OK button or
 * the background is clicked, or when a timer set to 3 expires in DoUpdate. Every one of these
 * paths goes through DoDestroy, which unhooks the buttons and hides both icons before the base
 * teardown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class ItemGiftComponent:WPoolUIComponent
{
    Button _touch_button;
    Button _ok_button;
    Text _description_text;
    Text _title_text;

    GameObject _coin_object;
    GameObject _balls_object;
    Color NormalButtonColor = new Color(93f / 255f, 193 / 255f, 0f, 1f);
    WTimer _closeTimeCounter;
    ItemGiftArgs _itemGiftArgs;
    public ItemGiftComponent(RectTransform parentRectTf,ItemGiftArgs itemGiftArgs):base("item_gift_component", parentRectTf)
    {
        // A zero size delta with anchors from 0 to 1 stretches the popup over the whole parent
        // rect.
        rectTf.sizeDelta = Vector2.zero;
        rectTf.anchorMin = Vector2.zero;
        rectTf.anchorMax = Vector2.one;

        _itemGiftArgs = itemGiftArgs;

        _coin_object = this.GetComponentInNode<RectTransform>("Image_coin").gameObject;
        _balls_object = this.GetComponentInNode<RectTransform>("Image_balls").gameObject;

        _touch_button = this.GetComponentInNode<Button>("BackGround");
        _ok_button = this.GetComponentInNode<Button>("Button_ok");
        _description_text = this.GetComponentInNode<Text>("Text_description");
        _title_text = this.GetComponentInNode<Text>("Text_title");
        _ok_button.onClick.AddListener(OnButtonOK);
        _touch_button.onClick.AddListener(OnClose);
        _description_text.text = itemGiftArgs.content_text;
        _title_text.text = itemGiftArgs.title_text;

        // The OK label comes from the language table for ClientConfig.LANGUAGE, not from the args.
        _ok_button.GetComponentInChildren<Text>().text = WTools.GetLanguageText(110003, ClientConfig.LANGUAGE);

        _closeTimeCounter = new WTimer(3f);

        ShowGiftInfo(_itemGiftArgs.giftType, _itemGiftArgs.number);

        Debug.Log("创建ItemGiftComponent");
    }
    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_closeTimeCounter!=null&&_closeTimeCounter.IsExpired(false))
        {
            // The timer is nulled before DoDestroy so the timed close runs once, even if DoUpdate
            // is called again.
            _closeTimeCounter = null;
            DoDestroy();
        }
    }
    public override void DoDestroy()
    {
        // Removing the listeners stops a later click from calling DoDestroy a second time.
        _ok_button.onClick.RemoveAllListeners();
        _touch_button.onClick.RemoveAllListeners();
        _coin_object.SetActive(false);
        _balls_object.SetActive(false);
        base.DoDestroy();
    }
    void ShowGiftInfo(GiftType type,int number)
    {
        // Types other than Coin and Ball touch neither icon, so both keep their current
        // visibility.
        switch (type)
        {
            // For example, Coin with number 50 shows the coin icon labelled +50.
            case GiftType.Coin:
                _coin_object.SetActive(true);
                _balls_object.SetActive(false);
                _coin_object.GetComponentInChildren<Text>().text = "+"+number;
                break;
            case GiftType.Ball:
                _coin_object.SetActive(false);
                _balls_object.SetActive(true);
                Image[] balls_images = _balls_object.GetComponentsInChildren<Image>();
                WSheetDataPool pool = WEntry.instance.GetLogic<WSheetDataPool>();
                BallSheetData ballSheetData = pool.GetSheet<BallSheetData>();
                // For Ball, number is a row key in BallSheetData rather than an amount; a missing
                // key logs an error and leaves the images unchanged.
                BallRowData rowData = ballSheetData.GetRowData(number);
                if (rowData != null)
                {
                    string res = rowData.resPath;
                    // The sprite name is resPath with MyDefine's start and end parts removed,
                    // looked up in the ball atlas; every Image on the balls object or its children
                    // gets that sprite.
                    res = res.Replace(MyDefine.StartPathName,string.Empty);
                    res = res.Replace(MyDefine.EndPathName, string.Empty);
                    Sprite ballSprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_Atlas, res);
                    for (int i = 0, max = balls_images.Length; i < max; i++)
                        balls_images[i].sprite = ballSprite;
                }
                else
                {
                    Debug.LogError("奖励皮肤的key ："+ number + "不存在！");
                }
                break;
        }
    }
    void OnClose()
    {
        DoDestroy();
    }
    void OnButtonOK()
    {
        DoDestroy();
    }
}
