// Stand-in for TextMesh Pro's world-space text: it keeps its text and colour, and its preferred
// height follows the number of lines.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;

        public float preferredHeight { get { return string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length * 1.2f; } }
    }
}
