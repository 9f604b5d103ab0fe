// Stand-in for the Unity engine (not Unity's code): input, saved prefs, scene loading and the plain
// components that the scripts use. Nothing here renders, plays sound or simulates physics.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

        // True for the one frame after the host pressed the key.
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool mute;
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Sprite : Object
    {
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;

        // An impulse on a body of mass 1 adds the force to its velocity.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + force;
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
    }

    // Remembers the clip it was last told to play.
    public class Animation : Component
    {
        public string clip;

        public void Play(string animation)
        {
            clip = animation;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    // A load takes effect at the end of the frame: every object goes and the host's builder for
    // that scene makes the new ones.
    public static class SceneManager
    {
        public static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static Scene active;

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(scenes.First(scene => scene.Value.name == sceneName).Key);
        }

        public static Scene GetActiveScene() => active;
    }
}
