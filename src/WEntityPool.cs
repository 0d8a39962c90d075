/// <summary>
/// Instances of entity prefabs (blocks, props, balls), by short path.
/// </summary>
public class WEntityPool : WMultInstancePool
{
}
