// Stand-in for the Unity engine's UI (UnityEngine.UI), which is not rebuilt here: nothing is
// drawn, the components keep what the scripts set.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Button : Behaviour
    {
    }

    public class InputField : Behaviour
    {
        public string text = "";
        public Text textComponent;
    }
}
