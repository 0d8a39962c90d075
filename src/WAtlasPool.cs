/// <summary>
/// Instances of UI atlas prefabs (a WAtlas component on each), by short path.
/// </summary>
public class WAtlasPool : WMultInstancePool
{
}
