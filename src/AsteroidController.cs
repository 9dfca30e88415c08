using UnityEngine;

/// <summary>
/// Each rock picks one heading at spawn and keeps it, so it flies at where the player was, not
/// where the player is now.
/// </summary>
public class AsteroidController : MonoBehaviour
{

    public float speed = 5;
    public float lifeSpan = 3;

    Vector3 playerposition;
    Vector3 direction_vector;

    // Start is called before the first frame update
    void Start()
    {
        speed = Random.Range(3.5f, 9.5f);
        lifeSpan = Random.Range(3.0f, 5.0f);

        GameObject player = GameObject.FindGameObjectWithTag("Player");

        if (player != null)
        {
            playerposition = player.transform.position;
        }
        else
        {
            Debug.LogError("No se ha encontrado el objeto del jugador. Asegúrate de que tiene el tag 'Player'.");
        }

        // With no tagged player this aims at the world origin.
        direction_vector = (playerposition - transform.position).normalized;

        // The rock is destroyed after its random lifespan of 3 to 5 seconds, even if it never hits
        // anything.
        Destroy(gameObject, lifeSpan);
    }

    // Update is called once per frame
    void Update()
    {
        // No actualizar si el juego está pausado
        if (Time.timeScale == 0f)
            return;
            
        transform.Rotate(Vector3.forward, 50 * Time.deltaTime);
        transform.Translate(direction_vector * speed * Time.deltaTime, Space.World);
    }
}
