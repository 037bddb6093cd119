// Stand-in for Unity UI (UnityEngine.UI: Graphic, RawImage; UnityEngine.EventSystems; RectTransform):
// draws nothing; keeps the colour, texture and layout values the game sets.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}

namespace UnityEngine.EventSystems
{
    // The namespace is imported by the game but none of its types are used.
    public class EventSystem : MonoBehaviour
    {
    }
}
