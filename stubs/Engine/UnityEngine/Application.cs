// Stand-in for UnityEngine.Application (Unity engine, not available here): the platform is Android,
// the data folder is the one the start is given.
namespace UnityEngine
{
    public static partial class Application
    {
        // PlayerPrefs and the device ids live here; the start sets it from its options
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "freekick-data");
    }
}
