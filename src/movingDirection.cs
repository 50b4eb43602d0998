/*
 * Turns the object each frame to face its Rigidbody2D velocity, offset by 90 degrees. At zero
 * velocity the last rotation stays.
 */
using UnityEngine;

public class movingDirection : MonoBehaviour
{

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        var velocity = gameObject.GetComponent<Rigidbody2D>().velocity;
        if(velocity != Vector2.zero)
        {
            float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
        }
    }
}
