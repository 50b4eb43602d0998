// Stand-in for the Unity engine: the UI text, which only keeps what is set on it.

namespace UnityEngine.UI;

public class Text : Behaviour
{
    public string text = "";
}
