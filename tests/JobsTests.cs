/*
 * Tests that drive the game through Host.Type the way the example program does, then check the
 * active scene, the selected button, label texts and colors, game time and the stored best time.
 * The constructor deletes a temp PlayerPrefs file, points PlayerPrefs at it and calls Host.Start,
 * so every test begins on a freshly booted main menu with no record. Engine, Input, Time,
 * SceneManager and PlayerPrefs are static and shared, which is why the assembly attribute turns
 * off parallel runs. The small helpers read that shared state by object name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Cada prueba arranca el juego como el programa (example/) y escribe su entrada como un jugador.
public class JobsTests
{
    public JobsTests()
    {
        string path = Path.Combine(Path.GetTempPath(), "asteroides-pruebas.txt");
        // Deleting before assigning the path means the first PlayerPrefs read finds no file and
        // starts empty; assigning the path also drops any values cached by an earlier test.
        File.Delete(path);
        PlayerPrefs.path = path;
        Host.Start();
    }

    /// <summary>
    /// GameObject.Find only sees active objects, so this throws if the object is missing or
    /// inactive.
    /// </summary>
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Searches Engine.objects rather than only active objects, and matches the name Instantiate
    /// gives to copies of the Asteroid prefab.
    /// </summary>
    static List<GameObject> Clones() => Engine.objects.FindAll(o => o.name == "Asteroid(Clone)");

    // Pasado el inputDelay del menú, Submit pulsa Play
    static void PlayGame()
    {
        // "10" runs 11 frames, or 0.22 s, and "Submit" then counts only in the first frame of the
        // next line.
        Host.Type("10");
        Host.Type("Submit");
    }

    [Fact]
    public void StartOpensTheMainMenuWithTheScenesInBuildOrder()
    {
        Assert.Equal(new[] { "MainMenu", "GameScene", "ControlsScene" }, SceneManager.scenesInBuild.Select(s => s.name));
        // Boot has run no frame yet, so this single frame is what calls the menu's Start before
        // the selection is checked.
        Host.Type("");
        Assert.Equal("MainMenu", Scene);
        Assert.Same(Find<Button>("PlayButton"), Button.selected);
    }

    [Fact]
    public void SubmitOnTheFirstButtonLoadsTheGame()
    {
        PlayGame();
        Assert.Equal("GameScene", Scene);
    }

    [Fact]
    public void DpadWrapsMovesOncePerInputDelayAndControlsLoadsItsScene()
    {
        Host.Type("10");
        // DPAD_V stays at 1 across the following lines, because only pressed names are cleared.
        // The first frame wraps up from Play to Exit. Six more frames ("5") give no second step,
        // but ten more ("9"), 17 frames in all, step once to Controls.
        Host.Type("DPAD_V=1");
        Assert.Same(Find<Button>("ExitButton"), Button.selected);
        Host.Type("5");
        Assert.Same(Find<Button>("ExitButton"), Button.selected);
        Host.Type("9");
        Assert.Same(Find<Button>("ControlsButton"), Button.selected);
        // Setting the axis back to 0 is required, or the held axis would keep moving the selection
        // before Submit.
        Host.Type("DPAD_V=0 10");
        Host.Type("Submit");
        Assert.Equal("ControlsScene", Scene);
    }

    [Fact]
    public void CancelQuitsTheGame()
    {
        Host.Type("10");
        Host.Type("Cancel");
        // Only Application.Quit sets this flag in the stubs, and Host.Type stops running frames
        // once it is set.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void BestTimeShowsTheRecordAndResetClearsIt()
    {
        Host.Type("");
        TextMeshProUGUI text = Find<TextMeshProUGUI>("BestTimeText");
        Assert.Equal(("Mejor Tiempo: Sin récord", Color.gray), (text.text, text.color));
        PlayerPrefs.SetFloat("BestSurvivalTime", 83.5f);
        Find<MainMenu>("MainMenu").RefreshBestTime();
        // 83.5 s is 1 minute, 23 seconds and 50 hundredths, hence 01:23:50. RefreshBestTime is
        // called directly because SetFloat alone updates no label.
        Assert.Equal(("Mejor Tiempo: 01:23:50", Color.white), (text.text, text.color));
        Host.Type("click ResetButton");
        Assert.Equal(("Mejor Tiempo: Sin récord", Color.gray), (text.text, text.color));
        // Setting the path drops the cached values, so the next read comes from the file and
        // proves the reset was saved.
        PlayerPrefs.path = PlayerPrefs.path; // se vuelve a leer el archivo
        Assert.Equal(0f, PlayerPrefs.GetFloat("BestSurvivalTime", 0f));
    }

    [Theory]
    [InlineData("Cancel")]
    [InlineData("Submit")]
    [InlineData("click BackButton")]
    public void ControlsScreenGoesBackToTheMainMenu(string input)
    {
        // LoadScene only marks the scene as pending. The first of the 11 frames still runs in the
        // menu, and the controls scene is built at its end.
        SceneManager.LoadScene("ControlsScene");
        Host.Type("10");
        Host.Type(input);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void PlayerMovesWithTheHorizontalAxisAtItsSpeed()
    {
        PlayGame();
        PlayerController player = Find<PlayerController>("Player");
        Host.Type("Horizontal=1 9");
        // The ten frames of "Horizontal=1 9" each move speed_ × 0.02, so with speed_ 10 the player
        // goes from x 0 to 2.
        Assert.Equal(player.speed_ * 10 * Engine.step, player.transform.position.x, 3);
    }

    [Theory]
    [InlineData(0.5f, 1f)]
    [InlineData(1000f, 1000f)]
    public void AnAsteroidEndsTheRunAndTheBestTimeIsKept(float stored, float best)
    {
        // With 0.5 stored the run's time becomes the record, and with 1000 stored the old value is
        // kept.
        PlayerPrefs.SetFloat("BestSurvivalTime", stored);
        PlayerPrefs.Save();
        PlayGame();
        // 50 frames after the game scene loads the player has survived 1.0 s. In the next frame
        // triggers are checked before Update, so no time is added there.
        Host.Type("49");
        PlayerController player = Find<PlayerController>("Player");
        GameObject asteroid = new GameObject("Asteroid");
        asteroid.AddComponent<AsteroidController>();
        // The asteroid is placed on the player: distance 0 is below the two default radii of 0.5,
        // so the trigger fires in the next frame.
        asteroid.AddComponent<Collider>().transform.position = player.transform.position;
        Host.Type("");
        Assert.False(player.isAlive);
        Assert.Equal("MainMenu", Scene);
        PlayerPrefs.path = PlayerPrefs.path;
        Assert.Equal(best, PlayerPrefs.GetFloat("BestSurvivalTime", 0f), 3);
        // One frame in the newly loaded menu runs its Start before the shown best time is read.
        Host.Type("");
        Assert.Equal(best, Find<MainMenu>("MainMenu").GetBestTime(), 3);
    }

    [Fact]
    public void ADeadPlayerCannotPause()
    {
        PlayGame();
        Find<PlayerController>("Player").isAlive = false;
        PauseManager pauseManager = Find<PauseManager>("PauseManager");
        Host.Type("Escape");
        // Escape is pressed while dead and TogglePause is also called directly, and neither may
        // leave the game paused.
        pauseManager.TogglePause();
        Assert.False(pauseManager.IsPaused());
    }

    [Fact]
    public void SpawnerDropsAnAsteroidInItsBoxEachEnemiesTimeButNotWhilePaused()
    {
        PlayGame();
        // Escape pauses in the first frame, then 150 more frames, 3 s, pass at time scale 0, which
        // is longer than the 2 s spawn interval.
        Host.Type("Escape 150");
        Assert.Empty(Clones());
        Host.Type("Escape");
        // Starts at 1 to count the unpausing frame. The loop counts frames until the first clone
        // appears, and 1.95–2.05 s brackets the 2 s EnemiesTime set by the host.
        int frames = 1;
        for (; frames < 200 && Clones().Count == 0; frames++)
        {
            Host.Type("");
        }
        Assert.InRange(frames * Engine.step, 1.95f, 2.05f);
        Vector3 position = Assert.Single(Clones()).transform.position;
        // The box spanned by the two spawn points the host sets up.
        Assert.InRange(position.x, 10, 14);
        Assert.InRange(position.y, -5, 5);
    }

    [Fact]
    public void AsteroidFliesAtWhereThePlayerWasAndGoesAfterItsLifespan()
    {
        PlayGame();
        // Disabling the spawner keeps clones out. The hand-made asteroid has no Collider, so it
        // cannot end the run.
        GameObject.Find("Spawner").SetActive(false);
        GameObject asteroid = new GameObject("Asteroid");
        AsteroidController controller = asteroid.AddComponent<AsteroidController>();
        asteroid.transform.position = new Vector3(10, 0, 0);
        Transform player = GameObject.Find("Player").transform;
        player.position = new Vector3(0, -3, 0);
        Host.Type("");
        // The player moves only after the asteroid's Start frame. The expected path still aims at
        // (0, -3), so the heading is fixed in that first frame, and it is covered over 1 + 10 = 11
        // frames.
        player.position = new Vector3(0, 5, 0);
        Host.Type("9");
        Vector3 expected = new Vector3(10, 0, 0) + new Vector3(-10, -3, 0).normalized * (controller.speed * 11 * Engine.step);
        Assert.Equal(0, Vector3.Distance(expected, asteroid.transform.position), 3);
        // After the 11 earlier frames this runs lifeSpan/step − 11 more, and the asteroid must
        // still exist. The three frames of "2" then carry it past its lifespan, and the
        // end-of-frame destroy removes it.
        Host.Type(((int)(controller.lifeSpan / Engine.step) - 12).ToString());
        Assert.Contains(asteroid, Engine.objects);
        Host.Type("2");
        Assert.DoesNotContain(asteroid, Engine.objects);
    }

    [Fact]
    public void CameraEasesTowardDistanceBehindThePlayerAndLooksAtIt()
    {
        PlayGame();
        Transform camera = GameObject.Find("Main Camera").transform;
        Transform player = GameObject.Find("Player").transform;
        player.position = new Vector3(5, 0, 0);
        Vector3 start = camera.position;
        Host.Type("");
        Vector3 desired = player.position - (player.position - start).normalized * 10;
        // With speed_ 10 the camera covers 0.2 of the way from its start to the point 10 units
        // behind the player in one frame, and its forward must then point at the player.
        Vector3 expected = start + (desired - start) * (player.GetComponent<PlayerController>().speed_ * Engine.step);
        Assert.Equal(0, Vector3.Distance(expected, camera.position), 3);
        Assert.Equal(0, Vector3.Distance((player.position - camera.position).normalized, camera.forward), 3);
    }

    [Fact]
    public void EscapePausesAndResumesWithTheTimeScaleFromBefore()
    {
        PlayGame();
        // A time scale other than 1 shows that resuming restores the earlier value rather than
        // resetting it to 1.
        Time.timeScale = 0.5f;
        Host.Type("Escape");
        Assert.Equal((0f, true), (Time.timeScale, AudioListener.pause));
        Assert.NotNull(GameObject.Find("PauseMenu"));
        Host.Type("5");
        Host.Type("Escape");
        Assert.Equal((0.5f, false), (Time.timeScale, AudioListener.pause));
        // Once the menu object is inactive, Find returns null for it.
        Assert.Null(GameObject.Find("PauseMenu"));
        Host.Type("Escape 10");
        // Cancel must also resume from a pause.
        Host.Type("Cancel");
        Assert.False(Find<PauseManager>("PauseManager").IsPaused());
    }

    [Fact]
    public void PauseMenuDownHighlightsRestartWhichReloadsTheGameRunning()
    {
        PlayGame();
        GameObject player = GameObject.Find("Player");
        Host.Type("Escape 10");
        Host.Type("DPAD_V=-1");
        Button resume = Find<Button>("ResumeButton"), restart = Find<Button>("RestartButton");
        // The highlighted button is scaled to 1.1 with a yellow label, and the other keeps scale 1
        // and a white label.
        Assert.Equal((1.1f, Color.yellow), (restart.transform.localScale.x, restart.GetComponentInChildren<TextMeshProUGUI>().color));
        Assert.Equal((1f, Color.white), (resume.transform.localScale.x, resume.GetComponentInChildren<TextMeshProUGUI>().color));
        Host.Type("DPAD_V=0 10");
        Host.Type("Submit");
        Assert.Equal(("GameScene", 1f), (Scene, Time.timeScale));
        // Restart rebuilds the game scene at time scale 1, and clearing the scene drops the old
        // player.
        Assert.DoesNotContain(player, Engine.objects);
    }

    [Fact]
    public void PauseMenuUpWrapsToMainMenuWhichLoadsSceneZero()
    {
        PlayGame();
        Host.Type("Escape 10");
        Host.Type("DPAD_V=1");
        // From Resume, moving up wraps to the last button.
        Assert.Same(Find<Button>("MainMenuButton"), Button.selected);
        // Una flecha mueve también el eje Vertical, y aun así la selección avanza un solo paso
        Host.Type("DPAD_V=0 10");
        Host.Type("DownArrow");
        Assert.Same(Find<Button>("ResumeButton"), Button.selected);
        Host.Type("10");
        Host.Type("UpArrow 10");
        // After the wait, UpArrow wraps from Resume back to MainMenuButton, so Submit loads scene
        // 0 and the time scale is back at 1.
        Host.Type("Submit");
        Assert.Equal(("MainMenu", 1f), (Scene, Time.timeScale));
    }
}
