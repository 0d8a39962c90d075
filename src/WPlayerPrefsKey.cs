/// <summary>
/// Keys for saved preferences such as start-up count, volumes, manifest version codes and the
/// previous language.
/// </summary>
public enum WPlayerPrefsKey {
	StartUpTimes,
	Global_volume,
	Music_volume,
	Effect_volume,
	Pre_manifest_version_code,
	Valid_full_manifest_version_code,
	Pre_language,
}
