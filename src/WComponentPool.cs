/// <summary>
/// Instances of UI component prefabs, by short path.
/// </summary>
public class WComponentPool : WMultInstancePool
{
}
