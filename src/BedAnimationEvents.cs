/*
 * Starts the round through GameManager when the fall ends, and hides this object when its
 * transition ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class BedAnimationEvents : MonoBehaviour
{

    public void FallingEnded()
    {
        GameManager.instance.StartGame();
    }

    public void TransitionOutEnded() {
        gameObject.SetActive(false);
    }




}
