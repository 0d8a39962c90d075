// Stand-in for the game engine (UI graphics): Graphic, Image, RawImage, Text keep their values; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        static Material s_defaultMaterial;
        Material m_material;
        public virtual Color color { get; set; } = Color.white;
        /// <summary>The graphic's material; when none is set, the default UI material that every such graphic shares.</summary>
        public virtual Material material { get => m_material ?? (s_defaultMaterial ??= new Material(Shader.Find("UI/Default"))); set => m_material = value; }
    }

    public class Image : Graphic
    {
        float m_fillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => m_fillAmount; set => m_fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public int fontSize { get; set; } = 14;
    }
}
