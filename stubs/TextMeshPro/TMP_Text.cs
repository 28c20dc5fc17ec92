// Stand-in for TextMesh Pro's text components (TMPro TMP_Text, TextMeshProUGUI, FontStyles, TextAlignmentOptions): text state, no mesh.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }

    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
        Left = 513, Center = 514, Right = 516, Justified = 520,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196,
    }

    public abstract class TMP_Text : MaskableGraphic, IHostDescribable
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;

        public virtual string text { get => m_text; set => m_text = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }

        public string HostDescribe()
        {
            var t = (m_text ?? "").Replace("\n", "\\n");
            return $"text: '{t}'" + DescribeState();
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
