using UnityEngine;

// Used to destroy sand poof effect after animation complete via animator event
public class SandPoof : MonoBehaviour
{
    private void Awake()
    {

    }

    private void Start()
    {

    }

    private void Update()
    {
        
    }

    /// <summary>
    /// Called from the animator event at the end of the poof to remove it.
    /// </summary>
    public void FinishEffect()
    {
        Destroy(gameObject);
    }
}
