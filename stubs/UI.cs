// Stand-in for Unity's UI text (UnityEngine.UI). Nothing is drawn.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
    public Color color;
}
