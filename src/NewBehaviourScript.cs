/*
 * Starts the current animation at a random point so that copies don't animate in step.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    void Start()
    {
        Animator anim = GetComponent<Animator>();
        anim.Play( anim.GetCurrentAnimatorStateInfo(0).fullPathHash, -1, Random.Range(0.0f, 1.0f));
    }


    void Update()
    {
        
    }
}
