using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// La nave: se mueve con los ejes Horizontal y Vertical y cuenta el tiempo que sobrevive. Un asteroide
/// que la toca acaba la partida, guarda el tiempo si es un récord y vuelve al menú principal.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public float speed_ = 10;
    public bool isAlive = true;

    private float survivalTime = 0f;

    // Update is called once per frame
    void Update()
    {
        // Con el juego en pausa deltaTime es 0: ni se mueve ni cuenta tiempo
        if (!isAlive)
            return;

        Vector3 movement = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
        transform.Translate(movement * speed_ * Time.deltaTime, Space.World);
        survivalTime += Time.deltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<AsteroidController>() == null)
            return;

        isAlive = false;
        Debug.Log("Nave destruida. Tiempo sobrevivido: " + survivalTime);

        // Guardar el tiempo solo si supera el récord
        if (survivalTime > PlayerPrefs.GetFloat("BestSurvivalTime", 0f))
        {
            PlayerPrefs.SetFloat("BestSurvivalTime", survivalTime);
            PlayerPrefs.Save();
        }

        // Volver al menú principal (escena con índice 0), que muestra el mejor tiempo
        SceneManager.LoadScene(0);
    }
}
