// Stand-in for the Unity engine (not the engine): the scene, its objects, and the frame that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static void Destroy(Object obj)
        {
            // Removes an object at once and ignores components, unlike Unity, which destroys
            // either after the current frame's update.
            if (obj is GameObject g) PlayerLoop.scene.Remove(g);
        }
    }

    public class GameObject : Object
    {
        public string name;
        public Transform transform;
        public bool activeSelf = true;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.scene.Add(this);
        }

        public static GameObject Find(string name) => PlayerLoop.scene.FirstOrDefault(g => g.activeSelf && g.name == name);

        public void SetActive(bool value) => activeSelf = value;

        // A RectTransform takes the place of the plain Transform.
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        // The method of that name on each script, whatever its access, the value converted to its parameter.
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no script has is skipped without a word, where Unity's SendMessage
            // logs an error by default.
            foreach (var b in Scripts.ToList())
                PlayerLoop.Call(b, methodName, value);
        }

        internal IEnumerable<MonoBehaviour> Scripts => components.OfType<MonoBehaviour>();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Only adds the child to the list: the child keeps no parent and stays in an old parent's
        /// list, unlike Unity, which moves it.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) =>
            rotation = relativeTo == Space.Self ? rotation * Quaternion.Euler(eulers) : Quaternion.Euler(eulers) * rotation;

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void Translate(float x, float y, float z) => position = position + rotation * new Vector3(x, y, z);
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchorMin, anchorMax, pivot, sizeDelta;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size;
            else sizeDelta.y = size;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        // Runs the routine through; what it yields (a permission request) is already done, and null lets a frame pass.
        public void StartCoroutine(IEnumerator routine)
        {
            // Runs the whole routine inside this call, unlike Unity, which runs to the first yield
            // and resumes it in later frames.
            while (routine.MoveNext())
                if (routine.Current == null) WebCamTexture.NextFrame();
        }
    }

    // The engine's part that the host drives: a fresh scene, and one frame.
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();

        public static void Reset()
        {
            scene.Clear();
            Application.Reset();
            Input.gyro = new Gyroscope();
            Input.EndFrame();
        }

        // Start once before a script's first Update, then Update, then OnGUI, for every active object.
        public static void RunFrame()
        {
            var scripts = scene.Where(g => g.activeSelf).SelectMany(g => g.Scripts).ToList();
            foreach (var b in scripts.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start", null);
            }
            // OnGUI runs once a frame here; Unity calls it once for each GUI event.
            foreach (var name in new[] { "Update", "OnGUI" })
                foreach (var b in scripts.Where(b => b.gameObject.activeSelf))
                    Call(b, name, null);
            Input.EndFrame();
            WebCamTexture.NextFrame();
        }

        // An exception from a script goes to the log and the frame goes on.
        internal static void Call(MonoBehaviour b, string method, object arg)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            ParameterInfo[] p = m.GetParameters();
            try
            {
                m.Invoke(b, p.Length == 0 ? null : new[] { Convert.ChangeType(arg, p[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
