// A plain stand-in for the Unity engine, not the engine: objects, components and statics kept in memory, no renderer, sound device or physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Inactive objects are searched too, unlike Unity, whose FindObjectOfType skips them by
        /// default.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object =>
            GameObject.loaded.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        /// <summary>The loaded scene's objects, children included; clearing it drops them.</summary>
        public static readonly List<GameObject> loaded = new List<GameObject>();
        readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            loaded.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is never called on the new component, unlike Unity, which calls it during
            // AddComponent.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Calls the method of that name, private ones included, on each component that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A name that no component has is skipped silently, unlike Unity, which by default
            // logs an error when a message has no receiver.
            foreach (var component in components.ToArray())
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, value == null ? null : new[] { value }, null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null) found = child.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }

        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// The transform is only added to the new parent's children, never removed from an earlier
        /// parent's, unlike Unity, which moves it.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
        public void Translate(Vector3 translation) =>
            localPosition = new Vector3(localPosition.x + translation.x, localPosition.y + translation.y, localPosition.z + translation.z);
    }

    public class Behaviour : Component { }
    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera is returned, unlike Unity, which takes the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);
    }

    public static class Time
    {
        public static float deltaTime { get; set; }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        /// <summary>The key pressed this frame; the host sets it for one frame.</summary>
        public static KeyCode? pressed { get; set; }
        public static bool GetKeyDown(KeyCode key) => pressed == key;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Application
    {
        /// <summary>Set by Quit, which leaves ending the process to the host.</summary>
        public static bool quitCalled { get; set; }
        public static void Quit() => quitCalled = true;
    }

    public static class Debug
    {
        public static void Log(object message) => System.Diagnostics.Trace.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene that LoadScene asked for; the host loads it after the frame.</summary>
        public static int? requested { get; set; }
        public static void LoadScene(int sceneBuildIndex) => requested = sceneBuildIndex;
    }
}
