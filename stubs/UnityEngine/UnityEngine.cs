// A plain stand-in for Unity's engine, written from what src/ calls: no renderer, no sound, no
// editor. Engine is the host's hook, so that the player can lay out scenes and run the frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        private bool active = true;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get { return GetComponent<Transform>(); } }

        public bool activeSelf { get { return active; } }

        // What a hidden object holds is hidden too.
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }
    }

    public class Transform : Component
    {
        public Transform parent;

        public void SetParent(Transform parent)
        {
            this.parent = parent;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    // Blank placeholders: there is no art and no sound, only a name.
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public static class Resources
    {
        // Reads path + ".txt" from the Resources folder beside the build; null where there is none.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
                return null;
            return new TextAsset(File.ReadAllText(file));
        }
    }

    public static class Application
    {
        internal static int levelToLoad = -1;

        public static int loadedLevel { get; private set; }

        // The level is loaded after the frame.
        public static void LoadLevel(int index)
        {
            levelToLoad = index;
        }

        internal static void LoadPending()
        {
            if (levelToLoad < 0)
                return;
            Engine.objects.Clear();
            loadedLevel = levelToLoad;
            levelToLoad = -1;
            Engine.LoadScene(loadedLevel);
        }
    }

    public static class Input
    {
        internal static string released;

        public static bool GetButtonUp(string buttonName)
        {
            return buttonName == released;
        }
    }

    /// <summary>
    /// The host's part: LoadScene lays out the scene at a build index, Frame runs one frame.
    /// </summary>
    public static class Engine
    {
        public static Action<int> LoadScene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        // Seconds since the player started, at 60 frames a second.
        internal static float time;

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        // One frame: the button released in it, the click's OnClick, then Start once and Update for
        // each behaviour shown.
        public static void Frame(string releasedButton, Action onClick)
        {
            Input.released = releasedButton;
            if (onClick != null)
                onClick();
            foreach (MonoBehaviour behaviour in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                Call(behaviour, "Update");
            }
            Input.released = null;
            time += 1f / 60;
            Application.LoadPending();
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
                info.Invoke(behaviour, null);
        }
    }
}
