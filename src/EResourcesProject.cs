/*
 * Resource projects bracketed by Min and Max, so Resources, at 1, is the only value between them.
 */
using UnityEngine;

public enum EResourcesProject
{
	Min=0,
	Resources,
	Max,
}
