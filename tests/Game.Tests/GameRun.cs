using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (new GameObject("WEntry").AddComponent&lt;WEntry&gt;() and
/// frames), with its own data folder, and does the host's part: frames, clicks, pointer, keys, contacts.
/// The log is kept so a test can see the errors the frames printed.
/// </summary>
public sealed class GameRun
{
    public readonly string dataPath;
    private readonly StringWriter _log = new StringWriter();

    public GameRun(string dataPath = null)
    {
        this.dataPath = dataPath ?? Directory.CreateTempSubdirectory("game-test-").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", this.dataPath);
        Console.SetOut(_log);
        Host.Reset();
    }

    public string log { get { return _log.ToString(); } }

    public GameUIManager ui { get { return WEntry.instance.GetManager<GameUIManager>(); } }

    /// <summary>Starts the game and runs frames until the home screen is open.</summary>
    public GameRun Start()
    {
        new GameObject("WEntry").AddComponent<WEntry>();
        Until(() => ui != null && Opened<HomePanel>(), 300);
        return this;
    }

    /// <summary>A fresh start with the daily gift closed (OK), the home screen on top.</summary>
    public static GameRun StartAtHome()
    {
        var run = new GameRun().Start();
        run.Until(() => run.OnTop<DailyGiftPanel>());
        run.Click(run.Panel<DailyGiftPanel>(), "Button_ok");
        run.Until(() => run.OnTop<HomePanel>());
        return run;
    }

    public void Frames(int count)
    {
        Host.RunFrames(count);
    }

    /// <summary>Runs frames until the condition holds; fails after maxFrames.</summary>
    public void Until(Func<bool> condition, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition())
                return;
            Host.RunFrame();
        }
        Assert.Fail("condition not met after " + maxFrames + " frames\n" + log);
    }

    public T Panel<T>() where T : WPanel
    {
        return ui.GetPanel<T>();
    }

    public bool OnTop<T>() where T : WPanel
    {
        return ui.IsPanelOnTop<T>();
    }

    public bool Opened<T>() where T : WPanel
    {
        return Panel<T>() != null && Panel<T>().state == WDefine.Opened;
    }

    /// <summary>Clicks the button on the node of that name under the panel, then runs a frame.</summary>
    public void Click(WUIComponent component, string nodeName)
    {
        Click(component.gameObject.transform, nodeName);
    }

    /// <summary>Clicks the button on the node of that name under the parent (e.g. a list item), then runs a frame.</summary>
    public void Click(Transform parent, string nodeName)
    {
        Transform node = Node(parent, nodeName);
        Assert.True(node != null, "no node " + nodeName);
        node.GetComponent<Button>().onClick.Invoke();
        Host.RunFrame();
    }

    public static Transform Node(Transform parent, string nodeName)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == nodeName)
                return child;
            Transform found = Node(child, nodeName);
            if (found != null)
                return found;
        }
        return null;
    }

    public string Text(WUIComponent component, string nodeName)
    {
        return Node(component.gameObject.transform, nodeName).GetComponent<Text>().text;
    }

    /// <summary>Error and exception lines the frames printed.</summary>
    public string[] Errors()
    {
        return Array.FindAll(log.Split('\n'), l => l.StartsWith("[Error]") || l.StartsWith("[Exception]"));
    }

    /// <summary>The current scene: the gaming scene once the start is through.</summary>
    public static GamingScene Scene
    {
        get { return (GamingScene)WEntry.instance.GetManager<GameSceneManager>().currentScene; }
    }

    /// <summary>Play on Home: the stage list on top.</summary>
    public void OpenStageList()
    {
        Click(Panel<HomePanel>(), "Button_play_home");
        Until(() => OnTop<ChallengePanel>());
    }

    /// <summary>Home, the stage list, then its item of that sortIndex: the stage ready to shoot.</summary>
    public void PlayStage(int sortIndex)
    {
        OpenStageList();
        Transform content = Node(Panel<ChallengePanel>().gameObject.transform, "Content");
        Transform item = Enumerable.Range(0, content.childCount).Select(content.GetChild)
            .First(t => t.gameObject.activeSelf && Node(t, "Text_item_title").GetComponent<Text>().text == sortIndex.ToString());
        Click(item, "item_challenge_component");
        Until(() => OnTop<GamePanel>() && Scene.isReady);
    }

    /// <summary>Pointer down in the game area, a drag up and to the right, pointer up.</summary>
    public void Aim()
    {
        var area = Node(Panel<GamePanel>().gameObject.transform, "GameWorld").GetComponent<WEventTriggerListener>();
        Host.SetPointer(true, new Vector2(540, 600));
        Host.RunFrame();
        area.OnPointerDown(new PointerEventData(EventSystem.current));
        Host.RunFrame();
        Host.SetPointer(true, new Vector2(700, 900));
        Host.RunFrames(2);
        Host.SetPointer(false, new Vector2(700, 900));
        Host.RunFrame();
        area.OnPointerUp(new PointerEventData(EventSystem.current));
    }

    /// <summary>Aims and runs frames until the whole volley is out; the balls in play.</summary>
    public List<Ball> Shoot()
    {
        int count = Scene.ballMgr.ballsCount;
        Aim();
        Until(() => InPlay().Count == count);
        Frames(10);
        return InPlay();
    }

    /// <summary>A ball hits a block: the engine notifies both colliders' objects.</summary>
    public static void Hit(Ball ball, BounceEntity block)
    {
        Collider2D a = ball.collider2D, b = block.collider2D;
        b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a));
        a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b));
    }

    /// <summary>A trigger contact: both objects get OnTriggerEnter2D with the other's collider.</summary>
    public static void Touch(GameObject trigger, Collider2D other)
    {
        Collider2D own = trigger.GetComponent<Collider2D>();
        trigger.SendMessage("OnTriggerEnter2D", other);
        other.gameObject.SendMessage("OnTriggerEnter2D", own);
    }

    /// <summary>Every ball in flight enters the fail line (the first one again after it is set back on the
    /// bottom line), then frames run while the board moves; what reaches the fail line touches it.</summary>
    public void EndTurn()
    {
        List<Ball> balls = Balls();
        foreach (Ball ball in balls)
            Touch(FailLine.gameObject, ball.collider2D);
        foreach (Ball ball in balls.Where(b => !b.isDestroyed && b.collider2D.gameObject.layer == MyDefine.LayerBall))
            Touch(FailLine.gameObject, ball.collider2D);
        float failTop = FailLine.transform.position.y + FailLine.size.y / 2;
        var touched = new HashSet<BounceEntity>();
        Until(() =>
        {
            foreach (BounceEntity e in Board())
                if (e.transform.position.y - 0.5f <= failTop && touched.Add(e))
                    Touch(FailLine.gameObject, e.collider2D);
            return Scene.isReady || !OnTop<GamePanel>();
        }, 300);
    }

    /// <summary>All six blocks of stage 1 in one turn: 10+20+...+60 = 210 of bestScore 150; StapassPanel opens.</summary>
    public void ClearStage1()
    {
        List<Ball> balls = Shoot();
        foreach (BaseBlock block in Board().OfType<BaseBlock>().Where(b => b.row == 1 || b.column != 6).ToList())
            while (!block.isDestroyed)
                Hit(balls[0], block);
        Hit(balls[1], Block(2, 6));
        EndTurn();
        Until(() => Opened<StapassPanel>());
    }

    /// <summary>The fail line's trigger below the bottom of the screen.</summary>
    public static BoxCollider2D FailLine => UnityEngine.Object.FindObjectsOfType<Trigger2DDivertor>().First(t => t.gameObject.layer == MyDefine.LayerFailCheck).GetComponent<BoxCollider2D>();

    /// <summary>Live balls of the ball manager (shot, copied, new), found through their colliders.</summary>
    public static List<Ball> Balls() => UnityEngine.Object.FindObjectsOfType<Collider2D>()
        .Select(c => Scene.ballMgr.GetEntityByTransform<Ball>(c.transform)).Where(b => b != null && !b.isDestroyed).Distinct().ToList();

    /// <summary>Balls in flight: shot (layer 12) or rebounding (layer 15).</summary>
    public static List<Ball> InPlay() => Balls().Where(b => b.collider2D.gameObject.layer == MyDefine.LayerBall || b.collider2D.gameObject.layer == MyDefine.LayerBallRebound).ToList();

    /// <summary>Live blocks and props on the board.</summary>
    public static List<BounceEntity> Board() => UnityEngine.Object.FindObjectsOfType<Collider2D>()
        .Where(c => c.gameObject.layer == MyDefine.LayerBlock || c.gameObject.layer == MyDefine.LayerBallProp)
        .Select(c => Scene.blockMgr.GetEntityByTransform<BounceEntity>(c.transform)).Where(e => e != null && !e.isDestroyed).Distinct().ToList();

    public static BaseBlock Block(int row, int column) => Board().OfType<BaseBlock>().FirstOrDefault(b => b.row == row && b.column == column);
}
