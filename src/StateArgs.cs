using System;

/// <summary>
/// Arguments of a state entry; its callback gets the entry's result once.
/// </summary>
public class StateArgs
{
    private Action<bool> _cb;

    public StateArgs(Action<bool> cb)
    {
        _cb = cb;
    }

    /// <summary>
    /// Calls the callback with the result; later calls do nothing.
    /// </summary>
    public void CallBack(bool result)
    {
        Action<bool> cb = _cb;
        _cb = null;
        if (cb != null)
        {
            cb(result);
        }
    }
}
