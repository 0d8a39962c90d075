/// <summary>
/// Entity state machine tied to a BounceEntity, adding nothing to WEntityMachine.
/// </summary>
public class BounceEntityMachine : WEntityMachine
{
    public BounceEntityMachine(BounceEntity entity) : base(entity)
    {
    }
}
