/// <summary>
/// States of a client connection, from not connected through connecting and connected to closing.
/// </summary>
public enum ClientState
{
    NotConnect,
    Connecting,
    Connected,
    Closing
}
