// Stand-in for UnityEngine.Font, Sprite and the legacy text enums (Unity engine): plain assets that keep their name and data.
namespace UnityEngine
{
    public enum HorizontalWrapMode { Wrap }
    public enum VerticalWrapMode { Truncate }

    // A blank placeholder font.
    public class Font : Object
    {
    }

    public class Sprite : Object
    {
        public Sprite() { }
    }
}
