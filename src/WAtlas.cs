using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI atlas component: the sprites of an atlas prefab, found by name.
/// </summary>
public class WAtlas : MonoBehaviour
{
    public List<Sprite> sprites = new List<Sprite>();

    /// <summary>
    /// The sprite of that name, or null when the atlas has none.
    /// </summary>
    public Sprite GetSpriteByName(string spriteName)
    {
        for (int i = 0, len = sprites.Count; i < len; ++i)
        {
            if (sprites[i].name == spriteName)
            {
                return sprites[i];
            }
        }
        return null;
    }
}
