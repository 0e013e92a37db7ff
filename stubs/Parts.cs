// A stand-in for the Unity engine: animation, trails, particles, sound, rendering, cameras, UI and
// navigation are not rebuilt; they only hold their state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

    /// <summary>
    /// Keys and values are only stored here; unlike Unity, no animation plays.
    /// </summary>
    public class Animator : Behaviour {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
    }

    public class TrailRenderer : Component {
        public bool emitting;
    }

    public class ParticleSystem : Component {
        // One burst's life in game seconds.
        const float life = 1;
        float playedAt = float.NegativeInfinity;

        public void Play() => playedAt = Time.time;
        public void Stop() => playedAt = float.NegativeInfinity;
        /// <summary>
        /// Here emitting lasts one game second after Play, whatever the system's settings, unlike
        /// Unity, where the system's duration and looping decide it.
        /// </summary>
        public bool isEmitting => Time.time < playedAt + life;
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public AudioClip lastPlayed;

        public void PlayOneShot(AudioClip clip) => lastPlayed = clip;
        /// <summary>
        /// The stub ignores volumeScale and plays nothing; it only records the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastPlayed = clip;
    }

    public class AudioListener : Behaviour {
        public static float volume = 1;
    }

    public class MeshRenderer : Component {
        public bool enabled = true;
    }

    public class Camera : Behaviour {
        // The active camera tagged MainCamera.
        public static Camera main => Engine.Objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }
}

namespace UnityEngine.UI {

    public class Text : MonoBehaviour {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : MonoBehaviour {
        public float fillAmount = 1;
    }

    public class Slider : MonoBehaviour {
        public float minValue;
        public float maxValue = 1;
        float current;

        public float value {
            get => current;
            set => current = System.Math.Clamp(value, minValue, maxValue);
        }
    }
}

namespace UnityEngine.AI {

    public class NavMeshAgent : Behaviour {
    }
}
