// A plain stand-in for TextMesh Pro in the Unity engine, not the real one: a text on the screen.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
