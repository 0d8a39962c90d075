/*
 * Language choices: None at 0 and SimpleChinese at 1.
 */
using UnityEngine;

public enum ELanguage
{
	None,
	SimpleChinese,
}
