/*
 * Icon kinds: none at 0, then a home icon and an over icon.
 */
using UnityEngine;

public enum IconType
{
    none = 0,
    homeIcon,
    overIcon,
}
