// Stand-in for the Unity engine's player loop, the part a host drives: the objects of the loaded
// scene, frames (Time, Update, coroutines), messages to methods by name, input and the screen,
// and unloading a scene. Not in Unity's API; the player (player/) calls it as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Set by Application.Quit; the host stops after the frame.
        public static bool QuitRequested { get; internal set; }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        // The left button or a finger, held or not, at a pixel (0, 0 bottom left).
        public static void SetPointer(float x, float y, bool held)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseHeld = held;
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
                Input.keysHeld.Add(key);
            else
                Input.keysHeld.Remove(key);
        }

        internal static void Add(GameObject go)
        {
            objects.Add(go);
        }

        // The first component of that type on an active object, as Unity's FindObjectOfType.
        internal static Object Find(Type type)
        {
            foreach (GameObject go in objects)
            {
                if (!go.activeSelf)
                    continue;
                foreach (Component component in go.components)
                {
                    if (type.IsInstanceOfType(component))
                        return component;
                }
            }
            return null;
        }

        internal static void Send(Component component, string methodName, object value)
        {
            Type type = component.GetType();
            var key = (type, methodName);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[key] = method;
            }
            if (method == null)
                return;
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        // One frame of that many real seconds: Time advances, then Update on every running
        // component of every active object, then each coroutine resumes.
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component component in go.components.ToArray())
                {
                    if (go.activeSelf && component is Behaviour behaviour && behaviour.running)
                        Send(component, "Update", null);
                }
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && !coroutine.Value.MoveNext())
                    coroutines.Remove(coroutine);
            }
        }

        // Destroys every object of the scene, OnDisable first, so the next scene starts clean.
        public static void Unload()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.SetActive(false);
                go.destroyed = true;
                foreach (Component component in go.components)
                    component.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
        }

        // Runs to the first yield at once, as Unity does.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine);
            coroutines.Add(coroutine);
            if (!routine.MoveNext())
                coroutines.Remove(coroutine);
        }

        internal static void StopCoroutine(IEnumerator routine)
        {
            coroutines.RemoveAll(coroutine => coroutine.Value == routine);
        }

        internal static void StopCoroutines(GameObject go)
        {
            coroutines.RemoveAll(coroutine => coroutine.Key.gameObject == go);
        }
    }
}
