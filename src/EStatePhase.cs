using UnityEngine;

public enum EStatePhase
{
	Empty,//空的
	Doing,//正在做
	Break,//被掐断 暂停
	Complete,//完成
}
