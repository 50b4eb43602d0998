/*
 * Drives an object that rises until the player passes through it, then stops it and makes it
 * deadly. Passing through plays the transform animation and briefly shows the collect score. A
 * blast that hits it while deadly awards ScorePerDestroy, plays the destroy animation and sound,
 * and removes it after 0.8 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyLogic : MonoBehaviour
{


    public Sprite junkSprite;
    public int ScorePerDestroy;
    /// <summary>
    /// Set once the player leaves this object's trigger. It stops Update's movement and makes
    /// Player end the round on its next touch.
    /// </summary>
    [HideInInspector] public bool isDeadly;

    private float speed = 10f;
        
    private Text ScoreText;
    private Animator animator;

    
    private AudioSource audioSource;
    public AudioClip DestroySound;
    // Start is called before the first frame update
    void Start()
    {
        ScoreText = transform.Find("Canvas").Find("ScoreText").GetComponent<Text>();
        ScoreText.gameObject.SetActive(false);
        animator = transform.Find("Sprite").GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if(!isDeadly)
        {
            transform.Translate(Vector2.up * Time.deltaTime * speed);

        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        if(other.gameObject.CompareTag("Player"))
        {
            StartCoroutine(ShowScore(other.GetComponent<Player>().ScorePerCollect));           
            animator.SetTrigger("PillowTransform");
            
            // This is set on exit rather than on enter, so Player's own enter handler still sees
            // the object as harmless and counts it as a collect.
            isDeadly = true;
        }
        if(other.gameObject.CompareTag("Finish"))
        {
            Destroy(gameObject);
        }
    }
    private void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.CompareTag("Blast"))
        {
            if(isDeadly)
            {

                StartCoroutine(DestroyYourself());
                GameManager.instance.UpdateScore(ScorePerDestroy);
            }
        }
    }

    IEnumerator DestroyYourself()
    {
        StartCoroutine(ShowScore(ScorePerDestroy));
        // Disabling the collider stops further trigger events, so a second blast cannot award the
        // destroy score twice.
        GetComponent<BoxCollider2D>().enabled = false;
        animator.SetTrigger("ClockDestroy");
        audioSource.PlayOneShot(DestroySound, 1);
        yield return new WaitForSeconds(0.8f);
        Destroy(gameObject);

    }

    IEnumerator ShowScore(int Score)
    {
        ScoreText.gameObject.SetActive(true);
        ScoreText.text = "+ " + Score;
        yield return new WaitForSeconds(1f);
        ScoreText.gameObject.SetActive(false);

    }
}
