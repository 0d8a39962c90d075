/*
 * Lists Request, Auto, Wifi and Off as the choices for how asset updates run.
 */
using UnityEngine;

public enum EAssetsUpdateMode
{
	Request,
	Auto,
	Wifi,
	Off,
}
