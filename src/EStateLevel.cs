using UnityEngine;

public enum EStateLevel
{
	Trunk,//轨道
	Branch,//细节
}
