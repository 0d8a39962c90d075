// Stand-in for the game engine (frame loop): what the host program or a test calls to run the game.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Runs the engine's frames. Nothing waits for real time: one call is one frame.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();

        /// <summary>One frame: time advances 1/60 s x timeScale; Start for new behaviours, FixedUpdate
        /// (not while timeScale is 0), Update, LateUpdate, tweens, then the end-of-frame destroys.</summary>
        public static void RunFrame()
        {
            Input.BeginFrame();
            Time.Advance();
            for (int i = 0; i < s_behaviours.Count; i++)
            {
                MonoBehaviour b = s_behaviours[i];
                if (b.m_destroyed || b.m_started || !b.m_onEnabled) continue;
                b.m_started = true;
                b.SendEngineMessage("Start");
            }
            if (Time.timeScale > 0f) Each("FixedUpdate");
            Each("Update");
            Each("LateUpdate");
            DG.Tweening.DOTween.Step();
            ProcessDestroys();
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_objects.RemoveAll(o => o.m_destroyed);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        static void Each(string message)
        {
            for (int i = 0, n = s_behaviours.Count; i < n; i++)
            {
                MonoBehaviour b = s_behaviours[i];
                if (!b.m_destroyed && b.m_started && b.m_onEnabled) b.SendEngineMessage(message);
            }
        }

        /// <summary>The pointer (mouse or one finger): pressed or not, and where on the screen (pixels, origin bottom-left).</summary>
        public static void SetPointer(bool pressed, Vector2 screenPosition) => Input.SetPointer(pressed, screenPosition);

        /// <summary>The key is down during the next frame only.</summary>
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>Destroys every object and resets time, input, tweens, the bundle cache and the log switch;
        /// PlayerPrefs are reloaded from the current persistentDataPath.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go && go.transform.m_parent == null) go.DestroyNow();
            s_objects.Clear();
            s_behaviours.Clear();
            s_pendingDestroy.Clear();
            Time.Reset();
            Input.Reset();
            DG.Tweening.DOTween.KillAll();
            Caching.ClearCache();
            PlayerPrefs.Reload();
            Debug.unityLogger.logEnabled = true;
        }

        internal static void ScheduleDestroy(Object obj, float due) => s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, due));

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var due = s_pendingDestroy.FindAll(p => p.Value <= Time.time);
                if (due.Count == 0) return;
                s_pendingDestroy.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due)
                    if (p.Key) p.Key.DestroyNow();
            }
        }
    }
}
