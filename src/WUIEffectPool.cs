/// <summary>
/// Instances of UI effect prefabs, by short path.
/// </summary>
public class WUIEffectPool : WMultInstancePool
{
}
