using UnityEngine;

public class SpeakerTest : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Press Space to play this object's AudioSource; a missing AudioSource throws here.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            gameObject.GetComponent<AudioSource>().Play();
        }
    }
}
