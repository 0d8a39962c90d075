/*
 * How a released object is handled: sent to the pool, destroyed, or destroyed and unloaded.
 */
using UnityEngine;

public enum ERetrieveType
{
	ToPool,
	ToDestroy,
	ToDestroyAndUnLoad,
}
