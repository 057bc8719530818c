// Stand-in for TextMesh Pro (TMPro): TMP_Text, TextMeshPro, TextMeshProUGUI, TMP_FontAsset, TextAlignmentOptions; text and settings are kept, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Only two of TextMesh Pro's many alignment values exist here.
    /// </summary>
    public enum TextAlignmentOptions
    {
        TopLeft, Top
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        protected string m_text = "";
        protected TMP_FontAsset m_fontAsset;

        public virtual string text { get => m_text; set { string v = value ?? ""; if (m_text != v) { m_text = v; SetVerticesDirty(); } } }

        public TMP_FontAsset font
        {
            get => m_fontAsset;
            set { if (m_fontAsset == value) return; m_fontAsset = value; SetAllDirty(); }
        }

        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
