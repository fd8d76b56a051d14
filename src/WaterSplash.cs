/*
 * Plays its assigned splash clip once when it starts, through the object's AudioSource, and
 * destroys the object when FinishEffect is called.
 */
using UnityEngine;

public class WaterSplash : MonoBehaviour
{
    [SerializeField]
    private AudioClip splashSound;

    private AudioSource mySpeaker;

    private void Awake()
    {
        // Requires an AudioSource on the same object.
        mySpeaker = gameObject.GetComponent<AudioSource>();
        mySpeaker.clip = splashSound;
        mySpeaker.loop = false;
    }

    private void Start()
    {
        mySpeaker.Play();
    }

    private void Update()
    {
        
    }

    public void FinishEffect()
    {
        Destroy(gameObject);
    }

}
