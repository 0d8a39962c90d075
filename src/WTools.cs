using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Framework helpers: language texts, layers, asset paths, lists.
/// </summary>
public static class WTools
{
    /// <summary>
    /// The TextSheetData text of id in ClientConfig.LANGUAGE, formatted with args when given.
    /// </summary>
    public static string GetLanguageText(int id, params object[] args)
    {
        return GetLanguageText(id, ClientConfig.LANGUAGE, args);
    }

    /// <summary>
    /// The chinese column for the Chinese languages, else the english one; empty for a missing id.
    /// </summary>
    public static string GetLanguageText(int id, SystemLanguage language, params object[] args)
    {
        TextRowData row = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<TextSheetData>().GetRowData(id);
        if (row == null)
        {
            return string.Empty;
        }
        bool chinese = language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional;
        string text = chinese ? row.chinese : row.english;
        return args.Length > 0 ? string.Format(text, args) : text;
    }

    public static void SetLayer(GameObject go, int layer, bool includeChildren = false)
    {
        go.layer = layer;
        if (includeChildren)
        {
            for (int i = 0, count = go.transform.childCount; i < count; i++)
            {
                SetLayer(go.transform.GetChild(i).gameObject, layer, true);
            }
        }
    }

    /// <summary>
    /// The folder of a project's bundles under the asset root.
    /// </summary>
    public static string GetAssetPathPrefix(EResourcesProject project)
    {
        return project == EResourcesProject.Resources ? WDefine.project_resources_bundle_folder_name : string.Empty;
    }

    public static List<T> ToDynList<T>(IEnumerable<T> items)
    {
        return new List<T>(items);
    }
}
