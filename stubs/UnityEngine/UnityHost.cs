// Not Unity API: the driver the host (Player, tests) uses to play Unity's part: frames, input, scene switches.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal static bool s_InFrame;
        static string s_DataFolder;

        // PlayerPrefs live here: $NORLERA_DATA_DIR, else ~/.local/share/Norlera.
        public static string DataFolder
        {
            get
            {
                if (s_DataFolder == null)
                {
                    string env = Environment.GetEnvironmentVariable("NORLERA_DATA_DIR");
                    s_DataFolder = !string.IsNullOrEmpty(env) ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Norlera");
                }
                return s_DataFolder;
            }
            set { s_DataFolder = value; }
        }

        // What the game threw inside a frame (logged, as Unity does, and kept here for the host) since the last Reset.
        internal static readonly List<Exception> s_Exceptions = new List<Exception>();
        public static IList<Exception> Exceptions { get { return s_Exceptions; } }

        // Raised after Application.LoadLevel has switched to the level (the host may then build its objects).
        public static event Action<string> SceneLoaded;

        // Destroys every object at once and clears time, input, coroutines and the pending level; PlayerPrefs
        // are then read from the given folder.
        public static void Reset(string dataFolder)
        {
            for (int pass = 0; pass < 3 && Object.s_GameObjects.Count > 0; pass++)   // OnDestroy may make new ones
            {
                foreach (GameObject go in Object.s_GameObjects.ToArray())
                    if (!go.m_Destroyed && go.transform.m_Parent == null) go.DestroyTreeNow();
                Object.Purge();
            }
            Object.s_GameObjects.Clear();
            Object.ClearPending();
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            GUILayout.s_Clicked = null;
            Screen.Reset();
            Resources.Reset();
            Application.s_LoadedLevelName = "";
            Application.s_PendingLevel = null;
            s_InFrame = false;
            s_Exceptions.Clear();
            DataFolder = dataFolder;
            PlayerPrefs.Load();
        }

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Frame(deltaTime);
        }

        // One frame: time; Start; FixedUpdate; Update; coroutines; LateUpdate; OnGUI; engine components; end-of-frame
        // coroutines; deferred Destroy; pending level; input flags.
        public static void Frame(float deltaTime = 1f / 60f)
        {
            s_InFrame = true;
            try
            {
                Time.Advance(deltaTime);
                for (int round = 0; round < 10; round++)
                {
                    bool any = false;
                    foreach (MonoBehaviour mb in LiveScripts())
                        if (!mb.m_Started && mb.m_Live && !mb.m_Destroyed) { mb.m_Started = true; any = true; mb.CallMessage("Start", null, false); }
                    if (!any) break;
                }
                if (Time.timeScale > 0) Call("FixedUpdate");   // no fixed step passes while time stands
                Call("Update");
                Coroutines.ResumeAfterUpdate();
                Call("LateUpdate");
                Call("OnGUI");
                foreach (GameObject go in Object.s_GameObjects.ToArray())
                {
                    if (go.m_Destroyed || !go.activeInHierarchy) continue;
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        if (c.m_Destroyed || (c is Behaviour && !((Behaviour)c).enabled)) continue;
                        try { c.InternalUpdate(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }
                    }
                }
                Coroutines.ResumeEndOfFrame();
                Object.ProcessDestroys();
                if (Application.s_PendingLevel != null)
                {
                    string level = Application.s_PendingLevel;
                    Application.s_PendingLevel = null;
                    SwitchLevel(level);
                }
                Input.EndFrame();
                GUILayout.s_Clicked = null;
            }
            finally { s_InFrame = false; }
        }

        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
        public static void SetMouse(Vector3 position, bool button0Down) { Input.SetMouse(position, button0Down); }
        public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
        public static void SetAcceleration(Vector3 acceleration) { Input.SetAcceleration(acceleration); }
        // Names the GUILayout button the host clicks in the next frame's OnGUI.
        public static void ClickGUI(string text) { GUILayout.s_Clicked = text; }

        static List<MonoBehaviour> LiveScripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Object.s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is MonoBehaviour && ((MonoBehaviour)c).m_Live) list.Add((MonoBehaviour)c);
            return list;
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour mb in LiveScripts())
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed) mb.CallMessage(message, null, false);
        }

        // Sends a message to every script on an active object.
        internal static void Broadcast(string message)
        {
            foreach (GameObject go in Object.s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (Component c in go.m_Components.ToArray())
                        if (c is MonoBehaviour && !c.m_Destroyed) ((MonoBehaviour)c).CallMessage(message, null, false);
        }

        // Destroys every object not kept by DontDestroyOnLoad, then names the new level and tells the host.
        internal static void SwitchLevel(string name)
        {
            foreach (GameObject go in Object.s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy) go.DestroyTreeNow();
            Object.Purge();
            Application.s_LoadedLevelName = name;
            Action<string> handler = SceneLoaded;
            if (handler != null) handler(name);
        }
    }
}
