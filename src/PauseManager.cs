using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Pause freezes timeScale and audio and shows a menu driven by gamepad or keyboard. It has to use
/// real time because game time stops.
/// </summary>
public class PauseManager : MonoBehaviour
{
    [Header("Pause Menu UI")]
    public GameObject pauseMenuUI; // UI del menú de pausa
    public Button resumeButton;    // Botón para reanudar
    public Button restartButton;   // Botón para reiniciar
    public Button mainMenuButton;  // Botón para volver al menú principal

    [Header("Game References")]
    public PlayerController playerController; // Referencia al controlador del jugador
    public AsteroidSpawner asteroidSpawner;   // Referencia al spawner de asteroides

    [Header("Controller Settings")]
    public float inputDelay = 0.2f;
    
    [Header("Visual Selection")]
    public Color selectedColor = Color.yellow;
    public Color normalColor = Color.white;
    public float selectedScale = 1.1f;
    
    private bool isPaused = false;
    /// <summary>
    /// Kept so that resuming brings back the timeScale in use before the pause, not always 1.
    /// </summary>
    private float originalTimeScale = 1f;
    private Button[] pauseMenuButtons;
    private int currentButtonIndex = 0;
    private float lastInputTime = 0f;
    
    // Almacenar apariencia original de botones
    private Color[] originalColors;
    private Vector3[] originalScales;

    // Start is called before the first frame update
    void Start()
    {
        // Busca las referencias si no están asignadas
        if (playerController == null)
        {
            playerController = FindObjectOfType<PlayerController>();
        }
        if (asteroidSpawner == null)
        {
            asteroidSpawner = FindObjectOfType<AsteroidSpawner>();
        }

        // Configura los botones del menú de pausa
        if (resumeButton != null)
        {
            resumeButton.onClick.AddListener(ResumeGame);
        }
        if (restartButton != null)
        {
            restartButton.onClick.AddListener(RestartGame);
        }
        if (mainMenuButton != null)
        {
            mainMenuButton.onClick.AddListener(GoToMainMenu);
        }

        // Asegúrate de que el menú de pausa esté oculto al inicio
        if (pauseMenuUI != null)
        {
            pauseMenuUI.SetActive(false);
        }
        
        // Inicializar navegación de botones
        InitializeButtonNavigation();
    }

    // Update is called once per frame
    void Update()
    {
        // Detecta si se presiona la tecla de pausa (ESC o botón Start del control)
        if (playerController != null && playerController.isAlive)
        {
            // The same key toggles pause, but only while the player is alive, so a dead player
            // can't bring up or close the menu this way.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Start"))
            {
                if (isPaused)
                {
                    ResumeGame();
                }
                else
                {
                    PauseGame();
                }
            }
        }
        
        // Si está pausado, manejar input del controlador DPAD
        if (isPaused)
        {
            HandleControllerInput();
        }
    }

    // Método para pausar el juego
    public void PauseGame()
    {
        // No permite pausar si el jugador está muerto
        if (playerController != null && !playerController.isAlive)
        {
            return;
        }

        isPaused = true;
        // El menú no lee en este frame la misma tecla que acaba de pausar
        lastInputTime = Time.realtimeSinceStartup;
        
        // Guarda el timeScale actual y lo pausa
        originalTimeScale = Time.timeScale;
        // Asteroids and the spawner skip Update while timeScale is 0, so this halts them.
        Time.timeScale = 0f;

        // Muestra el menú de pausa
        if (pauseMenuUI != null)
        {
            pauseMenuUI.SetActive(true);
        }

        // Guardar apariencia original antes de cualquier modificación
        SaveOriginalAppearance();

        // Seleccionar el primer botón al pausar
        if (pauseMenuButtons != null && pauseMenuButtons.Length > 0)
        {
            currentButtonIndex = 0;
            SelectButton(currentButtonIndex);
        }

        // Pausa el audio
        AudioListener.pause = true;
        
        // Desbloquea el cursor para los tools de UI
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    // Método para reanudar el juego
    public void ResumeGame()
    {
        isPaused = false;
        
        // Restaura el timeScale original
        Time.timeScale = originalTimeScale;
        
        // Resetear apariencia de botones
        ResetAllButtonsAppearance();
        
        // Oculta el menú de pausa
        if (pauseMenuUI != null)
        {
            pauseMenuUI.SetActive(false);
        }

        // Reanuda el audio
        AudioListener.pause = false;
        
        // Bloquea el cursor
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    // Método para reiniciar el juego
    public void RestartGame()
    {
        // Restaura el tiempo antes de recargar
        Time.timeScale = 1f;
        AudioListener.pause = false;
        
        // Recarga la escena actual
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    // Método para volver al menú principal
    public void GoToMainMenu()
    {
        // Restaura el tiempo antes de cambiar de escena
        Time.timeScale = 1f;
        AudioListener.pause = false;
        
        // Carga la escena del menú principal (asumiendo que es la escena con índice 0)
        SceneManager.LoadScene(0);
    }

    // Método para verificar si el juego está pausado
    public bool IsPaused()
    {
        return isPaused;
    }

    // Método para alternar el estado de pausa (útil para input directo)
    public void TogglePause()
    {
        if (isPaused)
        {
            ResumeGame();
        }
        else
        {
            PauseGame();
        }
    }
    
    // Inicializar navegación de botones del menú de pausa
    private void InitializeButtonNavigation()
    {
        List<Button> buttons = new List<Button>();
        
        if (resumeButton != null) buttons.Add(resumeButton);
        if (restartButton != null) buttons.Add(restartButton);
        if (mainMenuButton != null) buttons.Add(mainMenuButton);
        
        // The order here is the navigation order, and null buttons are skipped.
        pauseMenuButtons = buttons.ToArray();
        
        // Guardar apariencia original inmediatamente
        SaveOriginalAppearance();
    }
    
    // Guardar apariencia original de botones
    private void SaveOriginalAppearance()
    {
        if (pauseMenuButtons == null) return;
        
        originalColors = new Color[pauseMenuButtons.Length];
        originalScales = new Vector3[pauseMenuButtons.Length];
        
        for (int i = 0; i < pauseMenuButtons.Length; i++)
        {
            if (pauseMenuButtons[i] != null)
            {
                // Guardar color de fondo del botón
                Image buttonImage = pauseMenuButtons[i].GetComponent<Image>();
                if (buttonImage != null)
                {
                    originalColors[i] = buttonImage.color;
                }
                else
                {
                    originalColors[i] = normalColor; // fallback
                }
                originalScales[i] = pauseMenuButtons[i].transform.localScale;
            }
        }
    }
    
    // Manejar input del controlador en el menú de pausa
    private void HandleControllerInput()
    {
        // Verificar delay para evitar múltiples inputs
        if (Time.realtimeSinceStartup - lastInputTime < inputDelay)
            return;
            
        // Navegación vertical con DPAD - intentar ambos métodos
        float verticalInput = Input.GetAxisRaw("DPAD_V");
        
        // Si DPAD_V no funciona, usar Vertical como alternativo
        if (Mathf.Abs(verticalInput) < 0.1f)
        {
            verticalInput = Input.GetAxisRaw("Vertical");
        }
        
        if (Mathf.Abs(verticalInput) > 0.1f)
        {
            Debug.Log($"Input detectado: {verticalInput}");
        }
        
        if (verticalInput > 0.5f) // DPAD Up
        {
            Debug.Log("Navegando hacia arriba");
            NavigateUp();
            lastInputTime = Time.realtimeSinceStartup;
        }
        else if (verticalInput < -0.5f) // DPAD Down
        {
            Debug.Log("Navegando hacia abajo");
            NavigateDown();
            lastInputTime = Time.realtimeSinceStartup;
        }
        
        // Botón A del Xbox (mapeado como "Submit") - múltiples detecciones
        if (Input.GetButtonDown("Submit") || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
        {
            Debug.Log("Botón seleccionado");
            SelectCurrentButton();
            lastInputTime = Time.realtimeSinceStartup;
        }
        
        // Botón B del Xbox (mapeado como "Cancel") - resume el juego
        if (Input.GetButtonDown("Cancel") || Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Cancelar presionado");
            ResumeGame();
            lastInputTime = Time.realtimeSinceStartup;
        }

        // Usar flechas del teclado como respaldo, si el eje (que en Unity ya las incluye) no ha navegado
        if (Mathf.Abs(verticalInput) <= 0.5f && (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)))
        {
            Debug.Log("Flecha arriba presionada");
            NavigateUp();
            lastInputTime = Time.realtimeSinceStartup;
        }
        if (Mathf.Abs(verticalInput) <= 0.5f && (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)))
        {
            Debug.Log("Flecha abajo presionada");
            NavigateDown();
            lastInputTime = Time.realtimeSinceStartup;
        }
    }
    
    private void NavigateUp()
    {
        // Empty lists are fine here, and the index wraps around at both ends.
        if (pauseMenuButtons.Length == 0) return;
        
        currentButtonIndex--;
        if (currentButtonIndex < 0)
            currentButtonIndex = pauseMenuButtons.Length - 1;
            
        SelectButton(currentButtonIndex);
    }
    
    private void NavigateDown()
    {
        if (pauseMenuButtons.Length == 0) return;
        
        currentButtonIndex++;
        if (currentButtonIndex >= pauseMenuButtons.Length)
            currentButtonIndex = 0;
            
        SelectButton(currentButtonIndex);
    }
    
    private void SelectButton(int index)
    {
        if (index < 0 || index >= pauseMenuButtons.Length) return;
        
        Debug.Log($"Seleccionando botón: {index} - {pauseMenuButtons[index].name}");
        
        // Resetear todos los botones primero
        ResetAllButtonsAppearance();
        
        // Aplicar efectos visuales de selección
        ApplySelectionEffects(index);
        
        // Seleccionar el botón visualmente
        if (pauseMenuButtons[index] != null)
        {
            pauseMenuButtons[index].Select();
        }
    }
    
    private void ApplySelectionEffects(int index)
    {
        if (index < 0 || index >= pauseMenuButtons.Length) return;
        
        Button button = pauseMenuButtons[index];
        if (button == null) return; // Proteger contra null
        
        // Cambiar escala permanentemente
        button.transform.localScale = originalScales[index] * selectedScale;
        
        // Buscar tanto Text como TextMeshPro para cambiar color
        Text textComponent = button.GetComponentInChildren<Text>();
        if (textComponent != null)
        {
            textComponent.color = selectedColor;
        }
        
        // Text and TextMeshPro are both checked, so buttons using either get the highlight colour.
        TMPro.TextMeshProUGUI tmpText = button.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        if (tmpText != null)
        {
            tmpText.color = selectedColor;
        }
    }
    
    private void ResetAllButtonsAppearance()
    {
        for (int i = 0; i < pauseMenuButtons.Length; i++)
        {
            if (pauseMenuButtons[i] != null)
            {
                // Resetear color de fondo del botón
                Image buttonImage = pauseMenuButtons[i].GetComponent<Image>();
                if (buttonImage != null)
                {
                    // The arrays line up by index with pauseMenuButtons and must be saved first.
                    buttonImage.color = originalColors[i];
                }
                
                // Restaurar escala
                pauseMenuButtons[i].transform.localScale = originalScales[i];
                
                // Resetear color del texto
                Text textComponent = pauseMenuButtons[i].GetComponentInChildren<Text>();
                if (textComponent != null)
                {
                    textComponent.color = normalColor;
                }
                
                TMPro.TextMeshProUGUI tmpText = pauseMenuButtons[i].GetComponentInChildren<TMPro.TextMeshProUGUI>();
                if (tmpText != null)
                {
                    tmpText.color = normalColor;
                }
            }
        }
    }
    
    private void SelectCurrentButton()
    {
        if (currentButtonIndex < 0 || currentButtonIndex >= pauseMenuButtons.Length) return;
        
        Button currentButton = pauseMenuButtons[currentButtonIndex];
        if (currentButton != null)
        {
            // Invocar directamente el evento onClick del botón
            currentButton.onClick.Invoke();
        }
    }
}
