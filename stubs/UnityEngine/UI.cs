// Stand-in for the Unity engine's UI: the values the game's HUD and popups set. No drawing.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>(); }
        }

        /// <summary>
        /// Sizes the image to its sprite; with nothing drawn, there is no size to change.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;
    }
}
