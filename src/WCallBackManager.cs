/*
 * Holds each pending call under a new key, with its due time and arguments. On every DoUpdate it
 * fires each call whose due time has come, once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls callbacks once after a delay in game time (Time.time); a key removes one before it fires.
/// </summary>
public class WCallBackManager : WLogicManager
{
    private uint _lastKey;
    private Dictionary<uint, (float time, RegisterEvent callback, object[] args)> _callBacks = new Dictionary<uint, (float, RegisterEvent, object[])>();

    public uint AddCallBack(float delaySeconds, RegisterEvent callback, params object[] args)
    {
        // Keys start at 1 and rise by one per call.
        _callBacks.Add(++_lastKey, (Time.time + delaySeconds, callback, args));
        return _lastKey;
    }

    public void RemoveCallBack(uint key)
    {
        _callBacks.Remove(key);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        // The keys are copied first because a callback may add or remove entries. TryGetValue
        // skips any entry removed earlier in the same pass.
        foreach (uint key in new List<uint>(_callBacks.Keys))
        {
            (float time, RegisterEvent callback, object[] args) item;
            if (_callBacks.TryGetValue(key, out item) && Time.time >= item.time)
            {
                // The entry is removed before the call, so it fires only once even if the callback
                // throws.
                _callBacks.Remove(key);
                item.callback(item.args);
            }
        }
    }
}
