using UnityEngine;

/// <summary>
/// Sets up the clip here, then replays it on each collision.
/// </summary>
public class sfxOnCollision : MonoBehaviour
{
    public AudioClip saw;
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<AudioSource>().playOnAwake = false;
        GetComponent<AudioSource>().clip = saw;
    }
    /// <summary>
    /// Only 3D collisions fire this, and Play restarts the clip if it is already sounding.
    /// </summary>
    void OnCollisionEnter(){
        GetComponent<AudioSource>().Play();
    }
}
