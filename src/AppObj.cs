using System;

namespace Loaded
{
    public static class AppStatus
    {
        public static bool isClassic;
    }
    public struct Data
    { 
        public string key;
        public string acc;
        public string npc;
    }
    /// <summary>
    /// The delegates stay null until Main assigns them, before the form starts.
    /// </summary>
    public static class EventsApp
    {
        public static Action<string> ClickOk;
        public static bool ExitApp;
        public static Action<string> UpdateInfo;
        public static Action Tick;
    }
}
