// Stand-in for TextMesh Pro's text components (TMPro TMP_Text, TextMeshProUGUI, FontStyles, TextAlignmentOptions): text state, no mesh.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1 }

    public enum TextAlignmentOptions { TopLeft = 257 }

    public abstract class TMP_Text : MaskableGraphic, IHostDescribable
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;

        /// <summary>
        /// Setting text only stores it; TMP would also mark vertices and layout dirty so the mesh
        /// is rebuilt.
        /// </summary>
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
