using UnityEngine;

/// <summary>
/// The aim marker; it spins while the player is aiming.
/// </summary>
public class ShotTarget : MonoBehaviour
{
    private readonly Vector3 rotationDegreesPerSecond = new Vector3(0f, 90f, 0f);

    private bool isRotating = false;

    private void Update()
    {
        if (isRotating)
        {
            transform.Rotate(rotationDegreesPerSecond * Time.deltaTime);
        }
    }

    public void StartRotating()
    {
        isRotating = true;
    }

    public void StopRotating()
    {
        isRotating = false;
    }
}
