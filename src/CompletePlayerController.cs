/*
 * Each physics step pushes a Rigidbody2D with a force built from the horizontal and vertical input
 * axes times speed, so input accelerates the body rather than setting its velocity.
 */
using UnityEngine;

public class CompletePlayerController : MonoBehaviour
{
  public float speed;

   private Rigidbody2D rb2d; 
        
    // Start is called before the first frame update
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
     

        float moveHorizontal = Input.GetAxis("Horizontal");

        float moveVertical = Input.GetAxis("Vertical");

        Vector2 movement = new Vector2(moveHorizontal, moveVertical);

        rb2d.AddForce(movement * speed);
        
    }
}
