// Stands in for the Unity engine: objects, components and the player loop that runs them
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        //A destroyed object tests false, as in Unity
        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static void Destroy(Object o)
        {
            if (o is GameObject gameObject)
            {
                Engine.objects.Remove(gameObject);
                foreach (Component c in gameObject.components) Destroy(c);
            }
            else if (o is MonoBehaviour behaviour && !o.destroyed) behaviour.Call("OnDestroy");
            o.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.objects.SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// Adds a component; values, as a scene file holds them, fill its serialized fields before Awake
        /// </summary>
        public T AddComponent<T>(object values = null) where T : Component, new()
        {
            T component = new T { gameObject = this };
            foreach (PropertyInfo value in values?.GetType().GetProperties() ?? new PropertyInfo[0])
            {
                typeof(T).GetField(value.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value.GetValue(values));
            }
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(g => g.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        //Runs the coroutine up to its first yield, then once a frame after Update from the next frame on
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Engine.coroutines.Add((this, routine));
        }

        //Lifecycle methods are found however private, on base classes too
        internal void Call(string method)
        {
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
                MethodInfo found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    try { found.Invoke(this, null); }
                    catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException); }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The engine's player loop, run by the host: Start before a behaviour's first Update, then coroutines
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

        public static void Frame()
        {
            Input.NextFrame();
            var running = coroutines.ToArray();
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.gameObject.activeSelf).ToArray();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b)) b.Call("Update");
            foreach (var coroutine in running)
            {
                if (!coroutine.owner || !coroutine.routine.MoveNext()) coroutines.Remove(coroutine);
            }
        }

        /// <summary>
        /// Destroys every object, as a new scene loads, and clears the input
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject g in objects.ToArray()) Object.Destroy(g);
            coroutines.Clear();
            Input.Hold(new Dictionary<string, float>(), new string[0]);
            Input.NextFrame();
            AudioListener.pause = false;
        }
    }
}
