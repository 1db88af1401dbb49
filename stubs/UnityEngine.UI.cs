// Stand-in for Unity's UI package: the parts of a text, an image and a button that the game's
// scripts set. Nothing is drawn; the start prints what they hold.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public FontStyle fontStyle;
        public Color color = Color.black;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
    }
}
