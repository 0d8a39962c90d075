/// <summary>
/// Kinds of gift: coins or balls.
/// </summary>
public enum GiftType
{
    Coin,
    Ball
}
