// Stands in for the Unity engine so that the scripts run outside it: only the members they call,
// and Engine, a plain frame loop that plays Start, Update, Invoke, coroutines and OnGUI as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string strName;

        public virtual string name { get { return strName; } set { strName = value; } }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = CopyTree(source, copies);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            // Components were copied with MemberwiseClone, so lists, events and other references
            // that are not Objects stay shared with the original, whereas Unity copies serialized
            // ones; only fields pointing into the copied tree are repointed.
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && copies.ContainsKey(value))
                        {
                            field.SetValue(component, copies[value]);
                        }
                    }
                }
            }
            return (T)copies[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { active = source.active };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (Component component in source.components.Where(component => component != source.transform))
            {
                copies[component] = copy.Attach((Component)component.MemberwiseClone());
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CopyTree(source.transform.GetChild(i).gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        public static void DestroyImmediate(Object obj)
        {
            // Only GameObjects are accepted, and no OnDisable or OnDestroy runs, unlike Unity; the
            // object also still compares unequal to null afterwards.
            Transform transform = ((GameObject)obj).transform;
            transform.SetParent(null);
            foreach (MonoBehaviour behaviour in transform.GetComponentsInChildren<MonoBehaviour>())
            {
                Engine.Remove(behaviour);
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        internal bool IsActiveInHierarchy()
        {
            return active && (transform.parent == null || transform.parent.gameObject.IsActiveInHierarchy());
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs here, unlike Unity, which calls both at once on an active
            // object; a behaviour's first call is Start in the next frame.
            return (T)Attach(new T());
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            // Includes inactive children, unlike Unity's parameterless overload, which skips them.
            var found = new List<T>(gameObject.components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                found.AddRange(child.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.bStopped = true;
            Engine.coroutines.Remove(routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.fTime + time));
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float fResumeTime;
        internal bool bStopped;
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForSeconds
    {
        internal float fSeconds;

        public WaitForSeconds(float seconds)
        {
            fSeconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Input
    {
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button)
        {
            // Only the left button is simulated; other buttons always read false.
            return button == 0 && Engine.bMouseDown;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080, not the real window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class GUI
    {
        // A renderer is not rebuilt: drawing does nothing here.
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 vector, float scale)
        {
            return new Vector2(vector.x * scale, vector.y * scale);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    // Not a Unity API: the host's frame loop, one frame at a time of 1/60 s.
    public static class Engine
    {
        internal static float fTime;
        internal static bool bMouseDown;
        static bool bMousePressed;
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        internal static List<(MonoBehaviour behaviour, string strMethod, float fDueTime)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();

        public static void PressMouse()
        {
            bMousePressed = true;
        }

        public static void Play(float fSeconds)
        {
            for (int i = 0; i < Math.Round(fSeconds * 60); i++)
            {
                PlayFrame();
            }
        }

        public static void PlayFrame()
        {
            // A fixed frame time, where Unity's deltaTime varies from frame to frame.
            Time.deltaTime = 1.0f / 60;
            fTime += Time.deltaTime;
            bMouseDown = bMousePressed;
            bMousePressed = false;
            MonoBehaviour[] live = behaviours.Where(behaviour => behaviour.gameObject.IsActiveInHierarchy()).ToArray();
            foreach (MonoBehaviour behaviour in live)
            {
                if (behaviours.Contains(behaviour) && started.Add(behaviour))
                {
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in live)
            {
                if (behaviours.Contains(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (var invoke in invokes.Where(invoke => invoke.fDueTime <= fTime).ToArray())
            {
                if (invokes.Remove(invoke))
                {
                    Call(invoke.behaviour, invoke.strMethod);
                }
            }
            foreach (Coroutine coroutine in coroutines.Where(coroutine => coroutine.fResumeTime <= fTime).ToArray())
            {
                if (coroutines.Contains(coroutine))
                {
                    Step(coroutine);
                }
            }
            foreach (MonoBehaviour behaviour in live)
            {
                if (behaviours.Contains(behaviour))
                {
                    // OnGUI runs once a frame here; Unity calls it for each GUI event, several
                    // times a frame.
                    Call(behaviour, "OnGUI");
                }
            }
            bMouseDown = false;
        }

        // Drops every object, as loading a new scene does.
        public static void DropAll()
        {
            behaviours.Clear();
            started.Clear();
            invokes.Clear();
            coroutines.Clear();
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        internal static void Remove(MonoBehaviour behaviour)
        {
            behaviours.Remove(behaviour);
            invokes.RemoveAll(invoke => invoke.behaviour == behaviour);
            coroutines.RemoveAll(coroutine => coroutine.owner == behaviour);
        }

        internal static void Step(Coroutine coroutine)
        {
            if (coroutine.routine.MoveNext() && !coroutine.bStopped)
            {
                // Anything but WaitForSeconds gives resume time 0, so yield null,
                // WaitForEndOfFrame and a yielded nested coroutine all resume at the next
                // coroutine pass, even in the frame the coroutine started, without waiting for the
                // nested one, unlike Unity.
                coroutine.fResumeTime = coroutine.routine.Current is WaitForSeconds wait ? fTime + wait.fSeconds : 0;
                if (!coroutines.Contains(coroutine))
                {
                    coroutines.Add(coroutine);
                }
            }
            else
            {
                coroutines.Remove(coroutine);
            }
        }

        static void Call(MonoBehaviour behaviour, string strMethod)
        {
            behaviour.GetType().GetMethod(strMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }
}
