// Stand-in for UnityEngine.Application (Unity is not available here): platform and language set by the host,
// data paths under a folder of the run, Quit/OpenURL recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
    }

    public enum SystemLanguage
    {
        English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Polish = 27, Spanish = 34,
        ChineseSimplified = 40, ChineseTraditional = 41
    }

    public static class Application
    {
        /// <summary>
        /// Unity exposes platform and systemLanguage as read-only values of the running device;
        /// here both are assignable, starting at Android and English, which Reset restores.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool quitCalled;
        public static readonly List<string> openedURLs = new List<string>();

        static string Dir(string sub)
        {
            string d = Path.Combine(AppContext.BaseDirectory, "UnityData", sub);
            Directory.CreateDirectory(d);
            return d;
        }
        public static string dataPath { get { return Dir("Assets"); } }
        public static string persistentDataPath { get { return Dir("Persistent"); } }
        public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }

        public static void Quit() { quitCalled = true; }
        public static void OpenURL(string url) { openedURLs.Add(url); }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android; systemLanguage = SystemLanguage.English;
            quitCalled = false; openedURLs.Clear();
        }
    }
}
