using System;
using System.Collections.Generic;

/// <summary>
/// Holds logics by type and drives their Do* calls each frame.
/// </summary>
public class WLogicManager : WLogic
{
    protected Dictionary<Type, WLogic> _logicDict = new Dictionary<Type, WLogic>();

    /// <summary>
    /// Registers logics; the base registers none.
    /// </summary>
    public virtual void Initialize()
    { }

    /// <summary>
    /// Creates a T and registers it under typeof(T); false when one is already there.
    /// </summary>
    public virtual bool AddLogic<T>() where T : WLogic, new()
    {
        if (_logicDict.ContainsKey(typeof(T)))
        {
            return false;
        }
        _logicDict.Add(typeof(T), new T());
        return true;
    }

    /// <summary>
    /// The logic of exactly type T, else the first one assignable to T, else null.
    /// </summary>
    public T GetLogic<T>() where T : WLogic
    {
        WLogic logic;
        if (_logicDict.TryGetValue(typeof(T), out logic))
        {
            return (T)logic;
        }
        foreach (WLogic each in _logicDict.Values)
        {
            if (each is T)
            {
                return (T)each;
            }
        }
        return null;
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        foreach (WLogic logic in new List<WLogic>(_logicDict.Values))
        {
            logic.DoUpdate();
        }
    }

    public override void DoFixedUpdate()
    {
        base.DoFixedUpdate();
        foreach (WLogic logic in new List<WLogic>(_logicDict.Values))
        {
            logic.DoFixedUpdate();
        }
    }

    public override void DoLateUpdate()
    {
        base.DoLateUpdate();
        foreach (WLogic logic in new List<WLogic>(_logicDict.Values))
        {
            logic.DoLateUpdate();
        }
    }
}
