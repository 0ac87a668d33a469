// Stand-in for TextMeshPro (not the package): a text component keeping what the scripts set.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text;
        public Color color = Color.white;
        public float fontSize;
    }
}
