// La parte del anfitrión: construye en código las escenas que en Unity guarda el editor, las registra
// en orden de build y convierte cada línea escrita en la entrada de un frame.
using System;
using System.Globalization;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds no state of its own. Scenes go into SceneManager.scenesInBuild and input into the static
/// Input tables, so every call acts on the one running game.
/// </summary>
public static class Host
{
    public static void Start()
    {
        // Clearing first lets Start be called again, as each test does, without listing the scenes
        // twice. List order gives build indices 0, 1 and 2, so MainMenu is scene 0.
        SceneManager.scenesInBuild.Clear();
        SceneManager.scenesInBuild.Add(("MainMenu", BuildMainMenu));
        SceneManager.scenesInBuild.Add(("GameScene", BuildGameScene));
        SceneManager.scenesInBuild.Add(("ControlsScene", BuildControlsScene));
        // Boot resets time, input and the quit flag and builds scene 0 at once, but runs no frame,
        // so no Start method has run before the first Type.
        Engine.Boot();
    }

    // Palabras separadas por espacios: teclas o botones pulsados, EJE=VALOR, "click BOTON", un número N
    // de frames más sin nada pulsado, y "show".
    public static void Type(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Starting at one means an empty line still advances one frame, and each number adds to
        // it, so "Horizontal=1 9" runs 10 frames.
        int frames = 1;
        bool show = false;
        for (int i = 0; i < words.Length; i++)
        {
            string[] axis = words[i].Split('=');
            // Checked first, so the word after "click" is always read as an object name. A
            // trailing "click" with nothing after it falls through and becomes a pressed key.
            if (words[i] == "click" && i + 1 < words.Length)
            {
                // Listeners run at once, before any frame of this line. An unknown or inactive
                // name, or an object without a Button, does nothing.
                GameObject.Find(words[++i])?.GetComponent<Button>()?.onClick.Invoke();
            }
            else if (words[i] == "show")
            {
                show = true;
            }
            else if (int.TryParse(words[i], out int more))
            {
                frames += more;
            }
            else if (axis.Length == 2)
            {
                // Axes are never cleared by the frame loop, so a value holds over later lines
                // until set again, as with "DPAD_V=0". A word with two '=' signs has three parts
                // and is taken as a key instead.
                Input.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            }
            else
            {
                // Pressed names are cleared at the end of every frame, so a key counts only in the
                // first frame of the line.
                Input.pressed.Add(words[i]);
            }
        }
        // Stops early once Application.Quit has set the quit flag, leaving the rest of the count
        // unused.
        for (int frame = 0; frame < frames && !Engine.quit; frame++)
        {
            Engine.RunFrame();
        }
        // Printed after all frames of the line, so it shows the scene that any load during them
        // produced.
        if (show)
        {
            Show();
        }
    }

    static void Show()
    {
        Console.WriteLine("Escena: " + SceneManager.GetActiveScene().name);
        foreach (GameObject gameObject in Engine.Active())
        {
            Button button = gameObject.GetComponent<Button>();
            TextMeshProUGUI text = gameObject.GetComponent<TextMeshProUGUI>();
            // Lists each active object with its world position, marks the button holding the
            // static selection, and adds text and color where there is a label.
            Console.WriteLine("  " + gameObject.name + " " + gameObject.transform.position
                + (button != null && button == Button.selected ? " (seleccionado)" : "")
                + (text != null ? " \"" + text.text + "\" " + text.color : ""));
        }
    }

    // Un botón con su imagen y un hijo con el texto.
    static Button MakeButton(string name, Transform parent)
    {
        GameObject button = new GameObject(name);
        button.transform.parent = parent;
        button.AddComponent<Image>();
        GameObject label = new GameObject(name + "Text");
        label.transform.parent = button.transform;
        label.AddComponent<TextMeshProUGUI>().text = name;
        // The label is a child of the button, so it goes inactive with the button or any of its
        // parents.
        return button.AddComponent<Button>();
    }

    // Los campos privados con [SerializeField] se rellenan como lo hace el editor.
    static void SetField(object target, string field, object value)
    {
        // Only non-public instance fields declared on the runtime type are found; any other name
        // makes GetField return null and the call throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void BuildMainMenu()
    {
        MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        menu.PlayButton = MakeButton("PlayButton", menu.transform);
        menu.ControlsButton = MakeButton("ControlsButton", menu.transform);
        menu.ExitButton = MakeButton("ExitButton", menu.transform);
        // The reset listener is wired here rather than through a field, so "click ResetButton"
        // reaches ResetBestTime.
        MakeButton("ResetButton", menu.transform).onClick.AddListener(menu.ResetBestTime);
        new GameObject("BestTimeText").AddComponent<TextMeshProUGUI>();
    }

    static void BuildControlsScene()
    {
        ControlsMenu menu = new GameObject("ControlsMenu").AddComponent<ControlsMenu>();
        menu.BackButton = MakeButton("BackButton", menu.transform);
    }

    static void BuildGameScene()
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        PlayerController playerController = player.AddComponent<PlayerController>();
        // Player and asteroid colliders keep the default radius 0.5, so they touch once their
        // centers are less than 1 apart.
        player.AddComponent<Collider>();

        FollowingCamera camera = new GameObject("Main Camera").AddComponent<FollowingCamera>();
        camera.transform.position = new Vector3(0, 0, -10);
        camera.objectToFollow = playerController;
        camera.distance = 10;

        // El prefab no está en la escena: solo se copia
        GameObject asteroid = new GameObject("Asteroid");
        asteroid.AddComponent<AsteroidController>();
        asteroid.AddComponent<Collider>();
        // Out of the object list it gets no Start, Update or collisions, and Find cannot reach it.
        // The spawner still holds it as the original to copy.
        Engine.objects.Remove(asteroid);

        AsteroidSpawner spawner = new GameObject("Spawner").AddComponent<AsteroidSpawner>();
        Transform[] points = { new GameObject("SpawnPointA").transform, new GameObject("SpawnPointB").transform };
        // These two points span the box x 10..14, y −5..5 in which the tests expect spawned
        // asteroids.
        points[0].position = new Vector3(10, -5, 0);
        points[1].position = new Vector3(14, 5, 0);
        SetField(spawner, "points", points);
        SetField(spawner, "enemies", new[] { asteroid });
        // Two seconds between spawns: at 0.02 s per frame, the first clone comes after about 100
        // unpaused frames.
        SetField(spawner, "EnemiesTime", 2f);

        PauseManager pauseManager = new GameObject("PauseManager").AddComponent<PauseManager>();
        // The three buttons are its children, so while it is inactive they are inactive in the
        // hierarchy and drop out of Find and the frame loop.
        pauseManager.pauseMenuUI = new GameObject("PauseMenu");
        pauseManager.resumeButton = MakeButton("ResumeButton", pauseManager.pauseMenuUI.transform);
        pauseManager.restartButton = MakeButton("RestartButton", pauseManager.pauseMenuUI.transform);
        pauseManager.mainMenuButton = MakeButton("MainMenuButton", pauseManager.pauseMenuUI.transform);
    }
}
