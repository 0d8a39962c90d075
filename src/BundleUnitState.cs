/*
 * Steps in loading one bundle unit, from ready through bundle and asset loading to completion.
 */
using UnityEngine;

public enum BundleUnitState
{
    READY = 0,
    LOADING,
    LOAD_BUNDLE,
    LOAD_ASSET,
    LOAD_COMPLETED,
}
