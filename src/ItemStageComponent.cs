/*
 * Drives one tile of the stage grid: it shows a stage's sortIndex, a lock or unlock image and up
 * to three earned stars, and starts that stage when clicked. A tile counts as unlocked when its
 * sortIndex is no higher than DataRecord.UnlockStageCount. The constructor binds the first level
 * data and wires the button once. UpdateItemSceneRowData rebinds the same tile to other data so a
 * scrolling list can reuse it, and UpdateItemState redraws the tile and shows it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XFramework;

public class ItemStageComponent : WPoolUIComponent
{
    LevelInfoRowData _levelRowdata;

    private Text _title_text;

    private Button _item_button;

    GameObject _img_unlock;

    GameObject _img_lock;

    /// <summary>
    /// _star_1 marks an earned star and _star_2 an unearned one, as UpdateItemState assigns them.
    /// </summary>
    Sprite _star_1;
    Sprite _star_2;
    Image[] _img_stars;

    public ItemStageComponent(LevelInfoRowData rowData, RectTransform parentRectTf) : base("item_challenge_component", parentRectTf)
    {
        _levelRowdata = rowData;

        _star_1 = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "score_star_1");
        _star_2 = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "score_star_2");
        _title_text = GetComponentInNode<Text>("Text_item_title");
        _item_button = GetComponentInNode<Button>("item_challenge_component");
        _img_unlock = GetComponentInNode<RectTransform>("Image_unlock").gameObject;
        _img_lock = GetComponentInNode<RectTransform>("Image_lock").gameObject;

        _img_stars = new Image[3];
        _img_stars[0] = GetComponentInNode<Image>("Image_star1");
        _img_stars[1] = GetComponentInNode<Image>("Image_star2");
        _img_stars[2] = GetComponentInNode<Image>("Image_star3");

        _title_text.text = _levelRowdata.sortIndex.ToString();

        // Registered only once: rebinding changes _levelRowdata, which OnClick reads at click
        // time, so the listener never needs replacing.
        _item_button.onClick.AddListener(OnClick);

        UpdateItemState();

    }

    public override void DoDestroy()
    {
        _levelRowdata = null;

        _item_button.onClick.RemoveAllListeners();

        // Leaves the object active and every star unearned before base.DoDestroy runs, undoing
        // what HideItem and UpdateItemState may have changed.
        if (!rectTf.gameObject.activeSelf)
        {
            rectTf.gameObject.SetActive(true);
        }

        for (int i = 0; i < _img_stars.Length; i++)
        {
            _img_stars[i].sprite = _star_2;
        }

        base.DoDestroy();
    }

    private void OnClick()
    {
        // Copied into a local that the close callback captures.
        int mapId = _levelRowdata.key;

        if (_levelRowdata.sortIndex <= DataRecord.UnlockStageCount)
        {
            Debug.Log("_levelRowdata = " + _levelRowdata.sortIndex);
            // The stage starts only in the close callback, after ChallengePanel has closed; the
            // current scene is cast to GamingScene there.
            WEntry.instance.GetManager<GameUIManager>().ClosePanel<ChallengePanel>(false, (panel) =>
            {
                GamingScene gameScene = WEntry.instance.GetManager<GameSceneManager>().currentScene as GamingScene;
                gameScene.StartGame(BlockMgrType.stageBlockMgr, mapId);

                WEntry.instance.GetManager<GameUIManager>().OpenPanel<GamePanel>();

            });



        }
        else
        {
            Debug.LogError("unlock");
        }



    }


    public void UpdateItemSceneRowData(LevelInfoRowData rowData)
    {
        _levelRowdata = rowData;
        _title_text.text = _levelRowdata.sortIndex.ToString();

        UpdateItemState();
    }

    public void UpdateItemState()
    {
        //图片，数字，星星
        if (_levelRowdata.sortIndex <= DataRecord.UnlockStageCount)
        {
            _img_lock.SetActive(false);
            _img_unlock.SetActive(true);

            // A count n from 1 to 3 shows the first n stars as earned, so 2 gives earned, earned,
            // unearned. Any other count, such as 0, shows all three as unearned.
            int starCount = DataRecord.GetStageStarsByIndex(_levelRowdata.sortIndex);

            switch (starCount)
            {
                case 1:
                    _img_stars[0].sprite = _star_1;
                    _img_stars[1].sprite = _star_2;
                    _img_stars[2].sprite = _star_2;
                    break;
                case 2:
                    _img_stars[0].sprite = _star_1;
                    _img_stars[1].sprite = _star_1;
                    _img_stars[2].sprite = _star_2;
                    break;
                case 3:
                    _img_stars[0].sprite = _star_1;
                    _img_stars[1].sprite = _star_1;
                    _img_stars[2].sprite = _star_1;
                    break;
                default:
                    _img_stars[0].sprite = _star_2;
                    _img_stars[1].sprite = _star_2;
                    _img_stars[2].sprite = _star_2;
                    break;
            }
        }
        else
        {
            _img_lock.SetActive(true);
            _img_unlock.SetActive(false);

        }

        // Runs in both branches, which is what brings a pooled, hidden tile back when it is
        // rebound.
        ShowItem();
    }

    public void HideItem()
    {
        // Checks activeSelf first so repeated calls don't toggle the object again.
        if (rectTf.gameObject.activeSelf)
        {
            rectTf.gameObject.SetActive(false);
        }
    }

    public void ShowItem()
    {
        if (!rectTf.gameObject.activeSelf)
        {
            rectTf.gameObject.SetActive(true);
        }
    }

}
