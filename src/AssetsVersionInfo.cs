using UnityEngine;
using System.Collections.Generic;

public class AssetsVersionInfo : ScriptableObject
{
    public string supportMinVersionCode = "0.0.0";
#if UNITY_EDITOR
    public Dictionary<string, string> dictionary=new  Dictionary<string, string>();
#endif
}
