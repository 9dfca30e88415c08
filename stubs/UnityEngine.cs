// Sustituto de Unity para ejecutar los scripts fuera del motor: no es Unity, solo los miembros que
// llaman src/ y el anfitrión (example/), hechos de la forma más sencilla.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Solo se destruyen GameObjects, al final del frame en que vence el plazo.
        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.destroys.Add(((GameObject)obj, Time.time + t));
        }

        // Copia el objeto con los valores de los campos de sus componentes; la rotación es siempre la identidad.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1))
            {
                copy.Add((Component)component.MemberwiseClone());
            }
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Active().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        // Un GameObject nuevo entra en la escena; el anfitrión saca de ella sus prefabs.
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here, while Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Add(component);
            return component;
        }

        internal void Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Engine.Active().FirstOrDefault(o => o.name == name);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Active().FirstOrDefault(o => o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // Busca en el propio objeto y después en sus hijos activos, como Unity.
        public T GetComponentInChildren<T>()
        {
            return Engine.Active().Where(o => o.transform.IsChildOf(transform)).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public enum Space
    {
        World,
        Self
    }

    // La posición es siempre la del mundo; la rotación se guarda en ángulos de Euler.
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;
        public Transform parent;

        public Vector3 forward
        {
            get
            {
                float pitch = eulerAngles.x * MathF.PI / 180, yaw = eulerAngles.y * MathF.PI / 180;
                return new Vector3(MathF.Sin(yaw) * MathF.Cos(pitch), -MathF.Sin(pitch), MathF.Cos(yaw) * MathF.Cos(pitch));
            }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            eulerAngles = eulerAngles + axis * angle;
        }

        /// <summary>
        /// relativeTo is ignored, so Space.Self also moves along world axes, whereas Unity moves
        /// along the object's own rotated axes for Space.Self.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + translation;
        }

        public void LookAt(Transform target)
        {
            Vector3 d = (target.position - position).normalized;
            eulerAngles = new Vector3(-MathF.Asin(d.y) * 180 / MathF.PI, MathF.Atan2(d.x, d.z) * 180 / MathF.PI, 0);
        }

        public bool IsChildOf(Transform other)
        {
            return this == other || (parent != null && parent.IsChildOf(other));
        }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static readonly Vector3 forward = new Vector3(0, 0, 1);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static readonly Color white = new Color(1, 1, 1, 1);
        public static readonly Color gray = new Color(0.5f, 0.5f, 0.5f, 1);
        public static readonly Color yellow = new Color(1, 1, 0, 1);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>
        /// max is never returned here because NextDouble stays below 1, while Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    // El reloj es el del sustituto: cada frame dura 0.02 s reales, escalados por timeScale.
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode
    {
        Escape,
        Return,
        Space,
        UpArrow,
        DownArrow,
        W,
        S
    }

    // El anfitrión dice, en cada frame, qué teclas y botones se pulsaron y el valor de cada eje.
    // Como en los ejes por defecto de Unity, las flechas y W/S mueven también "Vertical" en su frame.
    public static class Input
    {
        public static readonly HashSet<string> pressed = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName)
            + (axisName == "Vertical" && (pressed.Contains("UpArrow") || pressed.Contains("W")) ? 1 : 0)
            - (axisName == "Vertical" && (pressed.Contains("DownArrow") || pressed.Contains("S")) ? 1 : 0);
        /// <summary>
        /// Unity smooths GetAxis over several frames and leaves GetAxisRaw unsmoothed. Here both
        /// return the full value at once.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static float Abs(float f) => MathF.Abs(f);
    }

    // Guarda los valores en un archivo plano fuera del repositorio; las pruebas usan uno propio.
    public static class PlayerPrefs
    {
        static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "asteroides", "playerprefs.txt");
        static Dictionary<string, float> values;

        public static string path
        {
            get => file;
            set { file = value; values = null; }
        }

        static Dictionary<string, float> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
            : new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue) => Values.GetValueOrDefault(key, defaultValue);
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>
        /// Unity ignores Quit in the editor, but this stub always sets the flag that stops the
        /// frame loop.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeFieldAttribute : Attribute
    {
    }
}
