// Stand-in for Unity's immediate-mode GUI (GUILayout, GUIUtility, Event, EventType): nothing is drawn; the clipboard and the current event are kept.
namespace UnityEngine
{
    public enum EventType { KeyUp = 5, Layout = 8 }

    public class Event
    {
        public static Event current { get; set; } = new Event();
        public EventType type { get; set; } = EventType.Layout;
        public KeyCode keyCode { get; set; }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
