using UnityEngine;

/// <summary>
/// Each physics step, the camera stays distance units from the player along its current line of
/// sight and eases toward that point.
/// </summary>
public class FollowingCamera : MonoBehaviour
{
    public PlayerController objectToFollow;
    public float followSpeed = 5f;
    public float distance = 10f;

    void Start()
    {
        
    }

    void FixedUpdate()
    {
        // Verifica si el objeto a seguir está asignado
        if (objectToFollow == null)
        {
            return;
        }

        // Smoothing follows the player's speed: at 10 and a 0.02 s step the camera covers 20% of
        // the gap per step.
        followSpeed = objectToFollow.speed_;

        Vector3 currentPosition = transform.position;

        Vector3 playerPos = objectToFollow.transform.position;
        // Calcula la dirección desde la cámara hacia el jugador
        Vector3 direction = playerPos - currentPosition;

        // Calcula la posición deseada de la cámara
        float actualCameraDist = Mathf.Abs(distance); // Asegura que la distancia siempre sea positiva
        Vector3 desiredPosition = playerPos - direction.normalized * actualCameraDist;

        // Interpola suavemente entre la posición actual y la deseada
        Vector3 smoothedPosition = Vector3.Lerp(currentPosition, desiredPosition, followSpeed * Time.deltaTime);

        transform.position = smoothedPosition;

        // Asegura que la cámara mire al jugador
        transform.LookAt(objectToFollow.transform);
    }
}
