// Stand-in for the engine (UnityEngine), which no registry serves: game objects with names and
// parents, components, and the animator, audio source and clip that the interactables use. The
// engine's own frame loop is the example's part: it calls each behaviour's Update.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null) GameObject.live.Remove(gameObject);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            live.Add(this);
        }

        public static GameObject Find(string name)
        {
            return live.Find(o => o.name == name);
        }

        // Adds a component and, as the engine does, calls its Awake.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            component.SendMessage("Awake");
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return null;
        }

        public Component[] GetComponents()
        {
            return components.ToArray();
        }

        // The object itself, then its parents.
        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        // Calls the named method of this component, public or not, if it has one.
        public void SendMessage(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null) method.Invoke(this, null);
        }
    }

    public class Transform
    {
        public GameObject gameObject;
        public Transform parent;

        public void SetParent(Transform newParent) { parent = newParent; }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public class Animator : Behaviour
    {
        // Triggers set and not yet consumed by a frame.
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        // Clips played and not yet heard by a frame.
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play() { played.Add(clip); }
    }

    // A named clip; the stand-in holds no samples.
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }
}
