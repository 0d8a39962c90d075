/*
 * Keys for configuration entries, with fixed numbers running from NONE at 0 up to FORCE_LANGUAGE
 * at 8.
 */
using UnityEngine;

public enum EConfigKey {
	NONE=0,
	CDN = 1,
	UPDATE_MODE = 2,
	WWW_SYNC_NUM = 3,
	SHOW_LOG = 4,
	SHOW_GUI = 5,
	TIME_SCALE = 6,
	CLEAN_CACHE = 7,
	FORCE_LANGUAGE = 8,
}
