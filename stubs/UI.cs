// A plain stand-in for the Unity engine's UI and TextMeshPro components, not the engine: their values kept in memory, nothing drawn.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1);
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; }
    }
}
