// Stand-in for TextMesh Pro (TMPro): the UI text component holds its string, colour, size and sprite asset;
// nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A set of sprites that rich text can show inline (the game swaps one per input device).</summary>
    public class TMP_SpriteAsset : ScriptableObject
    {
    }

    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] private string m_text = "";
        public float fontSize = 36f;
        public TMP_SpriteAsset spriteAsset;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}
