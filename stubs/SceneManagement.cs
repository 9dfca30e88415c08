// Sustituto de Unity: escenas registradas por el anfitrión en orden de build.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        // Cada escena con el código que la llena.
        public static readonly List<(string name, Action build)> scenesInBuild = new List<(string, Action)>();
        static Scene active;
        static int? pending;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => LoadScene(scenesInBuild.FindIndex(s => s.name == sceneName));
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        // La carga ocurre al final del frame: se van los objetos de la escena vieja y se construye la nueva.
        internal static void LoadPending()
        {
            if (pending is not int index)
            {
                return;
            }
            pending = null;
            Engine.Clear();
            active = new Scene { name = scenesInBuild[index].name, buildIndex = index };
            scenesInBuild[index].build();
        }
    }
}
