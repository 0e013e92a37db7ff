// A stand-in for the Unity engine: the finger on the screen, the screen, the saves' folder, JSON
// and the log.
using System;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// One finger, in pixels, that the host puts down, moves and lifts.
    /// </summary>
    public static class Input {
        static Touch? finger;

        public static int touchCount => finger == null ? 0 : 1;

        public static Touch GetTouch(int index) => finger.Value;

        // The mouse from touch: held from Began until the finger lifts.
        public static bool GetMouseButton(int button) => finger != null && finger.Value.phase != TouchPhase.Ended;

        public static void Finger(Vector2 position, TouchPhase phase) {
            finger = new Touch { position = position, phase = phase };
        }

        // After a frame's physics steps, a new or moved finger rests and a lifted one is gone.
        internal static void Age() {
            if (finger?.phase == TouchPhase.Ended) {
                finger = null;
            }
            else if (finger != null) {
                Finger(finger.Value.position, TouchPhase.Stationary);
            }
        }
    }

    // A portrait phone.
    public static class Screen {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Application {
        static string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "bicycle");

        // The game's saves; the host and tests may point it elsewhere.
        public static string persistentDataPath {
            get => Directory.CreateDirectory(folder).FullName;
            set => folder = value;
        }
    }

    // Public fields, through Newtonsoft.Json.
    public static class JsonUtility {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) {
            try {
                JsonConvert.PopulateObject(json, objectToOverwrite);
            }
            catch (JsonException e) {
                throw new ArgumentException(e.Message, e);
            }
        }
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
