// Stand-in for the objects, components and services of the Unity engine that src/ calls, written for
// this project from those calls. It is not Unity: Unity cannot run here.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // A clone holds copies of the original's components and is put into the scene.
        public static GameObject Instantiate(GameObject original) {
            GameObject copy = new GameObject(original.components.Select(c => c.Copy()).ToList());
            Engine.scene.Add(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj) {
            Engine.scene.Remove(obj);
        }
    }

    /// <summary>
    /// An object is in the scene once the host or Instantiate adds it to Engine.scene; a prefab is
    /// one that is not.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components;
        public readonly Transform transform;

        public GameObject() : this(new List<Component> { new Transform() }) { }

        internal GameObject(List<Component> parts) {
            components = parts;
            parts.ForEach(c => c.gameObject = this);
            transform = GetComponent<Transform>();
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        // T is constructed now, so its field initializers read the statics of this moment.
        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy() {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation { get { return rotation; } }

        public void Rotate(Vector3 axis, float angle) {
            rotation = rotation * Quaternion.AngleAxis(angle, axis);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        private const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void print(object message) {
            System.Console.WriteLine(message);
        }

        // Runs the coroutine at once up to its first yield.
        public void StartCoroutine(string methodName) {
            Engine.Resume((IEnumerator)GetType().GetMethod(methodName, Methods).Invoke(this, null));
        }

        // Lifecycle and mouse methods are private and found by name, as the engine does.
        internal void Call(string methodName) {
            GetType().GetMethod(methodName, Methods)?.Invoke(this, null);
        }

        internal override Component Copy() {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            return copy;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// MovePosition moves the body at once and gives it the velocity of that move over one step.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity;
        public Vector3 velocity;
        internal bool moved;

        public void MovePosition(Vector3 position) {
            velocity = (position - transform.position) / Time.deltaTime;
            transform.position = position;
            moved = true;
        }
    }

    public class BoxCollider : Behaviour { }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class Material : Object
    {
        public Color color;
    }

    /// <summary>
    /// An orthographic view 10 units high on a 1080 x 1920 screen, centred on the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main {
            get { return Engine.scene.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return new Vector3(transform.position.x + (position.x / 1080 - 0.5f) * 10 * 1080 / 1920, transform.position.y + (position.y / 1920 - 0.5f) * 10, position.z);
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get { return Engine.frames * deltaTime; } }
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    public static class Debug
    {
        public static void Log(object message) {
            System.Console.WriteLine(message);
        }

        public static void LogError(object message) {
            System.Console.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// Kept as key=value lines in a file of the working folder, so values last from one start to
    /// the next.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";

        private static Dictionary<string, int> Load() {
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue) {
            return Load().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            Dictionary<string, int> values = Load();
            values[key] = value;
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }
    }
}
