/// <summary>
/// Status of a message: still waiting, finished, or timed out.
/// </summary>
public enum MessageState
{
    Waiting,
    Finish,
    TimeOut
}
