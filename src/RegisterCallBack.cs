using UnityEngine;

/// <summary>
/// 回调类型
/// </summary>
public delegate void RegisterCallBack(params object[] args);

/// <summary>
/// 事件类型
/// </summary>
public delegate void RegisterEvent(params object[] args);
