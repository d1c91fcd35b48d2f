// Stand-in of TextMesh Pro's TextMeshPro component: holds text, colours, font and size; draws nothing.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    /// <summary>The game reaches its texts through its own ITextComponent interface, which this implements.</summary>
    public class TextMeshPro : MonoBehaviour, ITextComponent
    {
        string m_text = string.Empty;
        Material m_fontMaterial;

        /// <summary>A property, as in TextMesh Pro, so tweens can drive it by name.</summary>
        public Color color { get; set; } = Color.white;
        public VertexGradient colorGradient = new VertexGradient(Color.white);
        public Color outlineColor = Color.black;
        public float fontSize = 36f;
        public bool enableAutoSizing;
        public TMP_FontAsset font;

        /// <summary>Raised after the text changes to a different value.</summary>
        public event Action onTextChanged;

        public string text
        {
            get { return m_text; }
            set
            {
                string v = value ?? string.Empty;
                if (v == m_text) return;
                m_text = v;
                if (onTextChanged != null) onTextChanged();
            }
        }

        /// <summary>The component's own copy of the font material, made on first use.</summary>
        public Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null)
                    m_fontMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
                return m_fontMaterial;
            }
            set { m_fontMaterial = value; }
        }

        /// <summary>
        /// Lays the text out in lines split at line breaks, tags removed; a line is
        /// half the font size wide per character (no glyph metrics here).
        /// </summary>
        public TMP_TextInfo GetTextInfo(string text)
        {
            string plain = Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty);
            string[] lines = plain.Split('\n');
            var info = new TMP_TextInfo { lineInfo = new TMP_LineInfo[lines.Length] };
            for (int i = 0; i < lines.Length; i++)
                info.lineInfo[i].length = lines[i].Length * fontSize * 0.5f;
            return info;
        }
    }
}
