using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Submit and Cancel both lead back to the main menu, limited to one input per inputDelay seconds.
/// </summary>
public class ControlsMenu : MonoBehaviour
{
    [Header("Menu Button")]
    public Button BackButton;

    [Header("Scene")]
    public string MainMenuScene = "MainMenu";

    [Header("Controller Settings")]
    public float inputDelay = 0.2f;
    private float lastInputTime = 0f;

    void Start()
    {
        // Configurar el botón
        if (BackButton != null)
        {
            BackButton.onClick.AddListener(GoBackToMainMenu);
            // Preselecting lets a gamepad press Submit with no mouse.
            BackButton.Select(); // Seleccionar automáticamente al iniciar
        }
    }

    void Update()
    {
        // Manejar input del controlador
        HandleControllerInput();
    }

    private void HandleControllerInput()
    {
        // Verificar delay para evitar múltiples inputs
        if (Time.time - lastInputTime < inputDelay)
            return;

        // Cualquier botón del submit o cancel lleva al menú principal
        if (Input.GetButtonDown("Submit"))
        {
            GoBackToMainMenu();
            lastInputTime = Time.time;
        }
        
        // También puede usar Escape o Cancel
        if (Input.GetButtonDown("Cancel"))
        {
            GoBackToMainMenu();
            lastInputTime = Time.time;
        }
    }

    public void GoBackToMainMenu()
    {
        SceneManager.LoadScene(MainMenuScene);
    }

    public void BackButtonPressed()
    {
        GoBackToMainMenu();
    }
}
