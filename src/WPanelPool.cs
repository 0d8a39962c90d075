/// <summary>
/// Instances of panel prefabs, by short path.
/// </summary>
public class WPanelPool : WMultInstancePool
{
}
