// Stand-in for the game engine (UI canvas parts): CanvasScaler keeps its settings.

namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public float dynamicPixelsPerUnit { get; set; } = 1f;
    }
}
