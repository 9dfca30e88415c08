// Sustituto de Unity: el bucle de frames que el motor hace por su cuenta, llamado por el anfitrión.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float step = 0.02f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static readonly List<(GameObject gameObject, float due)> destroys = new List<(GameObject, float)>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static List<GameObject> Active() => objects.Where(o => o.activeInHierarchy).ToList();

        static List<T> ActiveComponents<T>() => Active().SelectMany(o => o.components).OfType<T>().ToList();

        // Start, Update, FixedUpdate y OnTriggerEnter son privados en los scripts: se buscan por reflexión.
        static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions;
            behaviour.GetType().GetMethod(method, flags)?.Invoke(behaviour, args);
        }

        // Arranca el juego como un proceso nuevo, con la escena 0 cargada.
        public static void Boot()
        {
            Time.timeScale = 1f;
            Time.time = Time.realtimeSinceStartup = 0f;
            Input.pressed.Clear();
            Input.axes.Clear();
            AudioListener.pause = quit = false;
            SceneManager.LoadScene(0);
            SceneManager.LoadPending();
        }

        internal static void Clear()
        {
            objects.Clear();
            destroys.Clear();
            started.Clear();
            touching.Clear();
        }

        // Un frame de 0.02 s: Start, FixedUpdate, OnTriggerEnter, Update, destrucciones y carga de escena.
        public static void RunFrame()
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += step;
            foreach (MonoBehaviour behaviour in ActiveComponents<MonoBehaviour>().Where(started.Add))
            {
                Call(behaviour, "Start");
            }
            if (Time.timeScale != 0f)
            {
                ActiveComponents<MonoBehaviour>().ForEach(b => Call(b, "FixedUpdate"));
            }
            CheckTriggers();
            ActiveComponents<MonoBehaviour>().ForEach(b => Call(b, "Update"));
            foreach (var destroy in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(destroy);
                objects.Remove(destroy.gameObject);
            }
            Input.pressed.Clear();
            SceneManager.LoadPending();
        }

        // Dos colisionadores se tocan cuando la distancia entre sus centros es menor que la suma de sus radios.
        static void CheckTriggers()
        {
            List<Collider> colliders = ActiveComponents<Collider>();
            foreach (Collider a in colliders)
            {
                foreach (Collider b in colliders.Where(b => b != a))
                {
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
                    {
                        touching.Remove((a, b));
                    }
                    else if (touching.Add((a, b)))
                    {
                        a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(s => Call(s, "OnTriggerEnter", b));
                    }
                }
            }
        }
    }
}
