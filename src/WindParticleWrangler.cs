/*
 * Moves every child WindParticle along the wind on each physics step. Any particle that strays
 * beyond a 250-unit radius from the camera's ground point is recycled to a random spot near the
 * camera. RefreshWindData stores the new wind, re-places all particles and hides them all when the
 * speed is at or below MIN_WIND_SPEED.
 */
using UnityEngine;

public class WindParticleWrangler : MonoBehaviour
{
    private Vector3 currentWindDirection = Vector3.zero;

    private float currentWindSpeed = 0f;

    private Vector3 cameraFlatPos = Vector3.zero;

    private float cameraRadius = 250f;

    private Vector3 tempResetPosition = Vector3.zero;

    private WindParticle[] childWindParticles;

    private void Awake()
    {
        childWindParticles = gameObject.GetComponentsInChildren<WindParticle>();
        
    }

    private void Start()
    {
        
    }

    private void FixedUpdate()
    {
        cameraFlatPos = Camera.main.transform.position;
        // The camera's position is dropped to the particles' height, so the distance check below
        // compares points in the same plane.
        cameraFlatPos.y = GolfConstants.WIND_PARTICLE_OFFSET;
        if (currentWindSpeed > GolfConstants.MIN_WIND_SPEED)
        {
            for (int i = 0; i < childWindParticles.Length; ++i)
            {
                // The move is per step and not time-scaled; Translate defaults to Space.Self, so
                // it follows the particle's own rotation, while the wind angle is applied only to
                // the child visual.
                childWindParticles[i].transform.Translate(currentWindDirection * currentWindSpeed);
                if (Vector3.Distance(childWindParticles[i].transform.position, cameraFlatPos) > cameraRadius)
                {
                    resetParticlePosition(i);
                }
            }
        }
    }

    public void RefreshWindData(Vector3 direction, float speed)
    {
        currentWindDirection = direction;
        currentWindSpeed = speed;
        resetParticlePositions();
    }

    private void resetParticlePositions()
    {
        for (int i = 0; i < childWindParticles.Length; ++i)
        {
            // At or below the minimum speed every particle is hidden, and FixedUpdate also stops
            // moving them.
            if (currentWindSpeed <= GolfConstants.MIN_WIND_SPEED)
            {
                childWindParticles[i].gameObject.SetActive(false);
            }
            else
            {
                childWindParticles[i].gameObject.SetActive(true);
                resetParticlePosition(i);

                // Turns the ground direction into an angle: wind along +x gives -90 degrees and
                // wind along +z gives 0; the 90-degree x tilt makes z the turning axis.
                float yRot = Mathf.Atan2(currentWindDirection.z, currentWindDirection.x) * Mathf.Rad2Deg - 90f;
                childWindParticles[i].SetParticleVisRotation(Quaternion.Euler(new Vector3(90f, 0f, yRot)));
            }
        }
    }

    private void resetParticlePosition(int particleIndex)
    {
        // Picks a point in a square of side 2 × cameraRadius around the camera's last recorded
        // ground position, which is the origin until the first FixedUpdate runs.
        tempResetPosition.x = Random.Range(cameraFlatPos.x + cameraRadius, cameraFlatPos.x - cameraRadius);
        tempResetPosition.y = GolfConstants.WIND_PARTICLE_OFFSET;
        tempResetPosition.z = Random.Range(cameraFlatPos.z + cameraRadius, cameraFlatPos.z - cameraRadius);
        childWindParticles[particleIndex].transform.position = tempResetPosition;
    }
}
