/*
 * Parts of an entity; only Body, numbered 0, is defined.
 */
using UnityEngine;

public enum EEntityPartsType
{
    Body = 0,
}
