using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (new GameObject("WEntry").AddComponent&lt;WEntry&gt;() and
/// frames), with its own data folder, and does the host's part: frames, clicks, pointer, keys.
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
        Until(() => ui != null && ui.GetPanel<HomePanel>() != null && ui.GetPanel<HomePanel>().state == WDefine.Opened, 300);
        return this;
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

    /// <summary>Clicks the button on the node of that name under the panel, then runs a frame.</summary>
    public void Click(WUIComponent component, string nodeName)
    {
        Transform node = Node(component.gameObject.transform, nodeName);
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
}
