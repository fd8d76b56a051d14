/*
 * Caches the child "ParticleVis" in Awake and lets callers set that child's local rotation.
 */
using UnityEngine;

public class WindParticle : MonoBehaviour
{
    private Transform particleVis;

    private void Awake()
    {
        particleVis = transform.Find("ParticleVis");
    }

    public void SetParticleVisRotation(Quaternion rot)
    {
        particleVis.localRotation = rot;
    }
}
