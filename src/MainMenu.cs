using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class MainMenu : MonoBehaviour
{
    [Header("Scenes")]
    public string GameScene = "GameScene";
    public string ControlsScene = "ControlsScene";

    [Header("Menu Buttons")]
    public Button PlayButton;
    public Button ControlsButton;
    public Button ExitButton;

    [Header("Best Time Display")]
    public TextMeshProUGUI bestTimeText;
    public string bestTimePrefix = "Mejor Tiempo: ";
    public string noRecordText = "Sin récord";

    [Header("Controller Settings")]
    public float inputDelay = 0.2f; // Delay entre inputs para evitar múltiples triggers
    
    private Button[] menuButtons;
    private int currentButtonIndex = 0;
    private float lastInputTime = 0f;
    
    // Variable para almacenar el mejor tiempo
    private float bestSurvivalTime = 0f;

    void Start()
    {
        // Asignar los eventos a los botones directamente
        if (PlayButton != null)
            PlayButton.onClick.AddListener(StartGame);
            
        if (ControlsButton != null)
            ControlsButton.onClick.AddListener(GotoControls);
            
        if (ExitButton != null)
            ExitButton.onClick.AddListener(ExitGame);

        // Inicializar navegación
        InitializeButtonNavigation();
        
        // Cargar y mostrar el mejor tiempo
        LoadAndDisplayBestTime();
    }

    private void LoadAndDisplayBestTime()
    {
        // Cargar el mejor tiempo desde PlayerPrefs
        bestSurvivalTime = PlayerPrefs.GetFloat("BestSurvivalTime", 0f);
        
        // Buscar el texto si no está asignado
        if (bestTimeText == null)
        {
            bestTimeText = GameObject.Find("BestTimeText")?.GetComponent<TextMeshProUGUI>();
        }
        
        // Mostrar el mejor tiempo
        UpdateBestTimeDisplay();
    }

    private void UpdateBestTimeDisplay()
    {
        if (bestTimeText == null) return;
        
        if (bestSurvivalTime > 0f)
        {
            string formattedTime = FormatTime(bestSurvivalTime);
            bestTimeText.text = bestTimePrefix + formattedTime;
            bestTimeText.color = Color.white;
        }
        else
        {
            bestTimeText.text = bestTimePrefix + noRecordText;
            bestTimeText.color = Color.gray;
        }
    }

    private string FormatTime(float timeInSeconds)
    {
        int minutes = Mathf.FloorToInt(timeInSeconds / 60);
        int seconds = Mathf.FloorToInt(timeInSeconds % 60);
        int centiseconds = Mathf.FloorToInt((timeInSeconds % 1) * 100);
        return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, centiseconds);
    }

    private void InitializeButtonNavigation()
    {
        // Crear array con los botones disponibles
        List<Button> buttons = new List<Button>();
        
        if (PlayButton != null) buttons.Add(PlayButton);
        if (ControlsButton != null) buttons.Add(ControlsButton);
        if (ExitButton != null) buttons.Add(ExitButton);
        
        menuButtons = buttons.ToArray();
        
        // Seleccionar el primer botón por defecto
        if (menuButtons.Length > 0)
        {
            currentButtonIndex = 0;
            SelectButton(currentButtonIndex);
        }
    }

    void Update()
    {
        // Manejar input del controlador DPAD
        HandleControllerInput();
    }

    private void HandleControllerInput()
    {
        // Verificar delay para evitar múltiples inputs
        if (Time.time - lastInputTime < inputDelay)
            return;

        // Navegación vertical con DPAD
        float verticalInput = Input.GetAxis("DPAD_V");
        
        if (verticalInput > 0.5f) // DPAD Up
        {
            NavigateUp();
            lastInputTime = Time.time;
        }
        else if (verticalInput < -0.5f) // DPAD Down
        {
            NavigateDown();
            lastInputTime = Time.time;
        }

        // Botón A del Xbox (mapeado como "Submit")
        if (Input.GetButtonDown("Submit"))
        {
            SelectCurrentButton();
            lastInputTime = Time.time;
        }

        // Botón B del Xbox (mapeado como "Cancel")
        if (Input.GetButtonDown("Cancel"))
        {
            ExitGame();
            lastInputTime = Time.time;
        }
    }

    private void NavigateUp()
    {
        if (menuButtons.Length == 0) return;
        
        currentButtonIndex--;
        if (currentButtonIndex < 0)
            currentButtonIndex = menuButtons.Length - 1;
            
        SelectButton(currentButtonIndex);
    }

    private void NavigateDown()
    {
        if (menuButtons.Length == 0) return;
        
        currentButtonIndex++;
        if (currentButtonIndex >= menuButtons.Length)
            currentButtonIndex = 0;
            
        SelectButton(currentButtonIndex);
    }

    private void SelectButton(int index)
    {
        if (index < 0 || index >= menuButtons.Length) return;
        
        // Seleccionar el botón visualmente
        if (menuButtons[index] != null)
        {
            menuButtons[index].Select();
        }
    }

    private void SelectCurrentButton()
    {
        if (currentButtonIndex < 0 || currentButtonIndex >= menuButtons.Length) return;
        
        Button currentButton = menuButtons[currentButtonIndex];
        if (currentButton != null)
        {
            // Invocar directamente el evento onClick del botón
            currentButton.onClick.Invoke();
        }
    }

    // Método para cambiar a la escena del juego
    public void StartGame()
    {
        Debug.Log("Cargando escena del juego: " + GameScene);
        SceneManager.LoadScene(GameScene); 
    }

    // Método para cambiar a la escena de controles
    public void GotoControls()
    {
        Debug.Log("Cargando escena de controles: " + ControlsScene);
        SceneManager.LoadScene(ControlsScene); 
    }

    // Método para salir del juego
    public void ExitGame()
    {
        Debug.Log("Cerrando el juego...");
        #if UNITY_EDITOR
            UnityEditor.EditorApplication.isPlaying = false; // Detiene el juego en el editor
        #else
            Application.Quit(); // Cierra la aplicación en la build del juego
        #endif
    }

    // Método para resetear el mejor tiempo
    public void ResetBestTime()
    {
        PlayerPrefs.DeleteKey("BestSurvivalTime");
        PlayerPrefs.Save();
        bestSurvivalTime = 0f;
        UpdateBestTimeDisplay();
        Debug.Log("Mejor tiempo reseteado");
    }

    // Método para refrescar el mejor tiempo (útil después de regresar del juego)
    public void RefreshBestTime()
    {
        LoadAndDisplayBestTime();
    }

    // Métodos alternativos para cuando se usan botones con eventos diferentes
    public void PlayButtonPressed()
    {
        StartGame();
    }

    public void ControlButtonPressed()
    {
        GotoControls();
    }

    public void ExitButtonPressed()
    {
        ExitGame();
    }

    // Devuelve el mejor tiempo en segundos
    public float GetBestTime()
    {
        return bestSurvivalTime;
    }

    // Devuelve el mejor tiempo formateado o el texto de sin récord
    public string GetFormattedBestTime()
    {
        if (bestSurvivalTime > 0f)
            return FormatTime(bestSurvivalTime);

        return noRecordText;
    }
}
