/*
 * Once FlingTee is called, each physics step moves and spins the tee along a shrinking velocity
 * until it stops.
 */
using UnityEngine;

public class TeeOffTee : MonoBehaviour
{
    private Vector3 flingVelocity = Vector3.zero;
    private Vector3 flingRotationPerStep = Vector3.zero;

    private bool isMoving;

    public void FlingTee(Vector3 flingDestination)
    {
        // The velocity is normalized, so the slide length does not depend on the destination's
        // distance: steps of 1, 0.9, 0.81 and so on stop after 22 steps, about 9 units in total.
        flingVelocity = flingDestination - transform.position;
        flingVelocity = flingVelocity.normalized;
        isMoving = true;
        flingRotationPerStep = new Vector3(0f, Random.Range(30f, 60f), 0f);
    }

    private void FixedUpdate()
    {
        if (isMoving)
        {
            // The rotation and the move are applied per physics step and are not scaled by time.
            transform.Rotate(flingRotationPerStep);
            transform.position += flingVelocity;
            flingVelocity *= 0.9f;
            if (flingVelocity.magnitude <= 0.1f)
            {
                flingVelocity = Vector3.zero;
                isMoving = false;
            }
        }
    }

}
