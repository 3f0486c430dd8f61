// Stand-in for UnityEngine.Application (Unity is not available here): platform and language set by the host,
// data paths under a folder of the run, Quit/OpenURL recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
        PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
        Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.humanbody";
        public static string productName { get; set; } = "HumanBody";
        public static string companyName { get; set; } = "Example";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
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
        public static string temporaryCachePath { get { return Dir("Cache"); } }

        public static void Quit() { quitCalled = true; }
        public static void Quit(int exitCode) { quitCalled = true; }
        public static void OpenURL(string url) { openedURLs.Add(url); }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android; systemLanguage = SystemLanguage.English;
            quitCalled = false; openedURLs.Clear(); targetFrameRate = -1;
        }
    }
}
