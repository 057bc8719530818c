// Stand-in for FullInspector.fiSettings and fiSettingsProcessor (Full Inspector asset): editor settings; RootDirectory is kept, nothing reads it at run time.
namespace FullInspector
{
    public interface fiSettingsProcessor
    {
        void Process();
    }

    public static class fiSettings
    {
        public static string RootDirectory = "Assets/FullInspector2/";
    }
}
