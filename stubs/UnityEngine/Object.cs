// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): not the engine, only what the game's scripts use of it, behaving as
// Unity does (Awake and OnEnable on activation, OnDisable on deactivation or `enabled = false`).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.Find(type);
        }

        // A destroyed object counts as null, as in Unity.
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            Engine.Add(this);
        }

        public bool activeSelf { get; private set; }
        public string tag { get; set; }
        public Transform transform { get; private set; }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            // The engine's serializer gives a new component empty arrays, never null ones.
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType.IsArray && field.GetValue(component) == null && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
            }
            components.Add(component);
            if (activeSelf && component is Behaviour behaviour)
                behaviour.Activate();
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            foreach (Component component in components.ToArray())
            {
                if (component is Behaviour behaviour)
                {
                    if (value)
                        behaviour.Activate();
                    else
                        behaviour.Deactivate();
                }
            }
            if (!value)
                Engine.StopCoroutines(this);
        }

        // Calls the method of that name, private or not, on each component that has one.
        public void SendMessage(string methodName, object value = null)
        {
            // A component without the method is skipped silently here, whereas Unity's
            // SendMessage, with its default RequireReceiver option, logs an error when no
            // component has it.
            foreach (Component component in components.ToArray())
                Engine.Send(component, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Only a world position here, with no parent, rotation or scale, unlike Unity's Transform.
    /// </summary>
    public sealed class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        bool awake;
        // Set between OnEnable and OnDisable: the component takes part in frames.
        internal bool running;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (value)
                    Activate();
                else
                    Deactivate();
            }
        }

        internal void Activate()
        {
            if (!gameObject.activeSelf)
                return;
            if (!awake)
            {
                awake = true;
                Engine.Send(this, "Awake", null);
            }
            if (isEnabled && !running && gameObject.activeSelf)
            {
                running = true;
                Engine.Send(this, "OnEnable", null);
            }
        }

        internal void Deactivate()
        {
            if (!running)
                return;
            running = false;
            Engine.Send(this, "OnDisable", null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine, and there is no overload taking a
        /// method name.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutine(routine);
        }
    }
}
