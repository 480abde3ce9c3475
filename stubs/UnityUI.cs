// Stand-in for Unity's UI (UnityEngine.UI): plain, only what the game calls.
namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        /// <summary>
        /// Plain field: setting it marks nothing for redraw, unlike Unity's Graphic.color.
        /// </summary>
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
    }
}
