/*
 * Registers the game's seventeen panel logics with the UI manager and can preload every registered
 * logic that is a WPanel.
 */
using UnityEngine;
using XFramework;

public class GameUIManager : WUIManager
{
    public override void Initialize()
    {
        base.Initialize();
        AddLogic<HomePanel>();
        AddLogic<GamePanel>();
        AddLogic<PausePanel>();
        AddLogic<RevivePanel>();
        AddLogic<StapassPanel>();
        AddLogic<StafailPanel>();
        AddLogic<RatePanel>();
        AddLogic<StarRatePanel>();
        AddLogic<ThankPanel>();
        AddLogic<ShopPanel>();
        AddLogic<ChallengePanel>();
        AddLogic<TipsPanel>();
        AddLogic<Celebration_panel>();
        AddLogic<ErrorTipPanel>();
        AddLogic<ADTipsPanel>();
        AddLogic<GiftTipsPanel>();
        AddLogic<DailyGiftPanel>();
    }

    public void PreLoadAllPanel()
    {
        // Call after Initialize so the panels are registered; logics that are not panels fail the
        // cast and are skipped.
        foreach (var kvpLogic in _logicDict.Values)
        {
            WPanel panel = kvpLogic as WPanel;
            if (panel != null)
            {
                panel.PreLoad();
            }
        }
    }
}
