using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The start. Awake reads config.ini, creates and initializes the managers and the game machine,
/// and enters WVerifyCacheState; the boot then runs LaunchLoader, GamingSceneLoader with
/// GamingScene, GamingState, and opens HomePanel (and DailyGiftPanel on a new day). Each frame
/// drives the managers, then the machine.
/// </summary>
public class WEntry : MonoBehaviour
{
    private static WEntry _instance;
    public static WEntry instance
    {
        get { return _instance; }
    }

    private List<WLogicManager> _managers = new List<WLogicManager>();

    private WGameMachine _gameMachine;
    public WGameMachine gameMachine
    {
        get { return _gameMachine; }
    }

    private void Awake()
    {
        _instance = this;
        ClientConfig.Init(File.ReadAllText(ClientConfig.CONFIG_FILE_PATH));
        Debug.Log("config read: " + ClientConfig.CONFIG_FILE_PATH);

        AddManager(new GamePoolManager());
        AddManager(new GameUIManager());
        AddManager(new WAudioManager());
        AddManager(new WCallBackManager());
        AddManager(new GameSceneLoaderManager());
        AddManager(new GameSceneManager());
        AddManager(new WConnectsManager());
        AddManager(new GameMsgHandkeManager());

        _gameMachine = new GameMachine();
        _gameMachine.Initialize();
        Debug.Log("started " + _gameMachine.GetType().Name);

        _gameMachine.Enter<WVerifyCacheState>(new StateArgs(OnVerifyCacheComplete));
    }

    private void AddManager(WLogicManager manager)
    {
        _managers.Add(manager);
        manager.Initialize();
        Debug.Log("started " + manager.GetType().Name);
    }

    private void OnVerifyCacheComplete(bool result)
    {
        if (!result)
        {
            return;
        }
        LoadingStateArgs gamingArgs = new LoadingStateArgs(GetLogic<GamingSceneLoader>(),
            new object[] { GetLogic<GamingScene>(), MyDefine.EMPTY_SCENE_ID },
            typeof(GamingState), null, OnGamingSceneLoaded);
        _gameMachine.Enter<WLoadingState>(new LoadingStateArgs(GetLogic<LaunchLoader>(), new object[0], typeof(WLoadingState), gamingArgs));
    }

    private void OnGamingSceneLoaded(bool result)
    {
        GetManager<GameUIManager>().OpenPanel<HomePanel>();
        if (XFramework.XSingleton<DataSingleton>.Instance.CheckDailyLogin())
        {
            GetManager<GameUIManager>().OpenPanel<DailyGiftPanel>();
        }
    }

    /// <summary>
    /// The manager of type T, or the first one assignable to T.
    /// </summary>
    public T GetManager<T>() where T : WLogicManager
    {
        foreach (WLogicManager manager in _managers)
        {
            if (manager is T)
            {
                return (T)manager;
            }
        }
        return null;
    }

    /// <summary>
    /// The first logic of type T found in any manager.
    /// </summary>
    public T GetLogic<T>() where T : WLogic
    {
        foreach (WLogicManager manager in _managers)
        {
            T logic = manager.GetLogic<T>();
            if (logic != null)
            {
                return logic;
            }
        }
        return null;
    }

    private void Update()
    {
        foreach (WLogicManager manager in _managers)
        {
            manager.DoUpdate();
        }
        _gameMachine.DoUpdate();
    }

    private void FixedUpdate()
    {
        foreach (WLogicManager manager in _managers)
        {
            manager.DoFixedUpdate();
        }
        _gameMachine.DoFixedUpdate();
    }

    private void LateUpdate()
    {
        foreach (WLogicManager manager in _managers)
        {
            manager.DoLateUpdate();
        }
        _gameMachine.DoLateUpdate();
    }
}
