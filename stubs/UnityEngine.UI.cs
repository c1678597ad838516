// Stand-in for Unity's UI (UnityEngine.UI): the Text and Image that Olé Bunny's scripts set.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}
