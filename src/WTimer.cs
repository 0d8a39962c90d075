using UnityEngine;

/// <summary>
/// Expires a number of seconds of game time (Time.time) after it is set.
/// </summary>
public class WTimer
{
    private float _seconds;
    private float _expireTime;

    public WTimer(float seconds)
    {
        SetTimer(seconds);
    }

    public void SetTimer(float seconds)
    {
        _seconds = seconds;
        _expireTime = Time.time + seconds;
    }

    /// <summary>
    /// True once the time is up; autoReset then starts the same span again.
    /// </summary>
    public bool IsExpired(bool autoReset = true)
    {
        if (Time.time < _expireTime)
        {
            return false;
        }
        if (autoReset)
        {
            SetTimer(_seconds);
        }
        return true;
    }
}
