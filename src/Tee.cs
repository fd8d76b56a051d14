using UnityEngine;

/// <summary>
/// Holds no behaviour; Hole finds the tee child by name.
/// </summary>
public class Tee : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
