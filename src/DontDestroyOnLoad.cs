using UnityEngine;

/// <summary>
/// Keeps this GameObject across scene loads. Unity requires it to be a root object.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // This runs in Start, so a scene load during the first frame still destroys it.
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
