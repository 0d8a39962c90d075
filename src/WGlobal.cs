/// <summary>
/// Framework-wide names.
/// </summary>
public static class WGlobal
{
    public const string ABBundlSuffix = ".bundle";
    public const string XlsxFloderName = "WXlsxAssets";
}
