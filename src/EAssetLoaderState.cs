/*
 * Stages an asset loader passes through: adding, loading, initing and completed.
 */
using UnityEngine;

public enum EAssetLoaderState
{
    Adding,
    Loading,
    Initing,
    Completed,
}
