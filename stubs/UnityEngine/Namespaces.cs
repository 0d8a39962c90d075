// Stand-in for the game engine and tween library (namespaces): namespaces the game imports but does not use.
namespace UnityEngine.SceneManagement { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Animations { internal static class NamespacePlaceholder { } }
namespace DG.Tweening.Core { internal static class NamespacePlaceholder { } }
namespace DG.Tweening.Core.Enums { internal static class NamespacePlaceholder { } }
namespace DG.Tweening.Core.Easing { internal static class NamespacePlaceholder { } }
namespace DG.Tweening.Plugins { internal static class NamespacePlaceholder { } }
namespace DG.Tweening.Plugins.Core { internal static class NamespacePlaceholder { } }
namespace DG.Tweening.Plugins.Core.PathCore { internal static class NamespacePlaceholder { } }
namespace DG.Tweening.Plugins.Options { internal static class NamespacePlaceholder { } }
namespace JALROVEX.MouseDrager { internal static class NamespacePlaceholder { } }
namespace Com.Common { internal static class NamespacePlaceholder { } }
namespace UnityAssetBundle { internal static class NamespacePlaceholder { } }
namespace Adv { internal static class NamespacePlaceholder { } }
