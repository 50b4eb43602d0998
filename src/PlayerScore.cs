using UnityEngine;

/// <summary>
/// Empty component that holds no score state and does nothing per frame.
/// </summary>
public class PlayerScore : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
