/*
 * Controls the player body and its power meter. Physics input moves it, and each harmless enemy it
 * touches adds a power level and score. Space spends the level on a blast whose size and color
 * depend on the tier reached. Falling below the view wraps it back up for loop points, and
 * touching a deadly enemy ends the round through GameManager. GameManager calls EnablePlayer,
 * DisablePlayer, InitPlayerPos and ResetPowerBar to start and reset rounds.
 */
using System.Collections;
using System.Collections.Generic;
    
using UnityEngine;

public class Player : MonoBehaviour
{
    static Player _instance;
        /// <summary>
        /// Found with FindObjectOfType on first use, then cached.
        /// </summary>
        public static Player instance{
	get{ 
        if (_instance == null) {
                _instance = FindObjectOfType<Player>();
            }
        return _instance;
		}
	}

    
    //Speed
    public float HorisontalSpeed = 10.0f;
    //Score
    public int ScorePerLoop = 100;
    public int ScorePerCollect = 200;
    public int ScorePerDestroy = 500;

    //Blast Data
    
    public int Blast1PowerNeeded = 4;
    public float Blast1Radius = 10f;
    public int Blast2PowerNeeded = 8;
    public float Blast2Radius = 20f;
    public int Blast3PowerNeeded = 12;
    public float Blast3Radius = 30f;

    /// <summary>
    /// Collects since the last blast. It also indexes PowerBarSprites, and levels past its last
    /// entry show that last sprite.
    /// </summary>
    public int PowerLvl = 0;

    public Color PowerLvl0Color;
    public Color PowerLvl1Color;
    public Color PowerLvl2Color;
    public Color PowerLvl3Color;

    public GameObject Blast;
    public GameObject PowerBar;
    public Sprite[] PowerBarSprites;

    public Sprite DefaultSprite;
    public Sprite PowerSprite;

    public GameObject Trail1, Trail2, Trail3;
    
    AudioSource audioSource;
    public AudioClip PillowSound;
    public AudioClip AlarmSound;

    private Rigidbody2D rb;

    private float currentDrag;
    private Camera mainCamera;

    private Animator animator;
    
    /// <summary>
    /// Runs each time the object is enabled, so currentDrag holds the drag at that moment, and that
    /// is the value a blast restores.
    /// </summary>
    void OnEnable()
    {
       rb = GetComponent<Rigidbody2D>();

       currentDrag = rb.drag;
       mainCamera = Camera.main;

       animator = GetComponent<Animator>();

       audioSource = GetComponent<AudioSource>();

       SetTrailColor();
       
    }
    void Update()
    {
        UsePower();
        ResetPlayer();
    }


     void FixedUpdate()
        {
        

        float moveHorizontal = Input.GetAxis ("Horizontal");

        // Vertical input is scaled to 30%, so steering is mostly sideways.
        float moveVertical = Input.GetAxis ("Vertical") * 0.3f;

        Vector2 movement = new Vector2 (moveHorizontal, moveVertical);

        rb.AddForce (movement * HorisontalSpeed);
        }


    void PlayerMovement()
    {
        Vector3 direction = new Vector3(Input.GetAxisRaw("Horizontal"), 0, 0);
        
        transform.Translate(direction.normalized * Time.deltaTime * HorisontalSpeed, Space.World);

    }

    void UsePower()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            TriggerBlast();
        }

    }

    void TriggerBlast()
    {
        
        // Below the first threshold the key does nothing and the level is kept.
        if(PowerLvl >= Blast1PowerNeeded)
        {
            float radius = 0;
            Color blastColor;
            // Tiers are tested from the highest down. With the defaults 4/8/12, a level of 9 fails
            // the 12 check, passes the 8 check and gives radius 20.
            if(PowerLvl >= Blast3PowerNeeded)
            {
                radius = Blast3Radius;
                blastColor = PowerLvl3Color;
            }
            else if(PowerLvl >= Blast2PowerNeeded)
            {
                radius = Blast2Radius;
                blastColor = PowerLvl2Color;
            }
            else
            {
                radius = Blast1Radius;
                blastColor = PowerLvl1Color;
            }
            // High drag nearly halts the body during the blast. DestroyBlastObject later sets drag
            // back to currentDrag and angular drag to a fixed 0.05.
            rb.drag = 10;
            rb.angularDrag = 10;

            
            animator.SetBool("PowerBlast", true);
            GetComponent<SpriteRenderer>().sprite = PowerSprite;
            GameObject blast = Instantiate(Blast, transform.position, Quaternion.identity);

            // The radius is used directly as the blast's scale on both axes.
            blast.transform.localScale = new Vector2(radius,radius);
            blast.GetComponent<SpriteRenderer>().color = blastColor;
            // Run by the GameManager, which stays active, so a round lost meanwhile still clears it.
            GameManager.instance.StartCoroutine(DestroyBlastObject(blast));
            // The level and bar reset at once, but the trail keeps the tier color until
            // DestroyBlastObject calls SetTrailColor 0.8 seconds later.
            PowerLvl = 0;
            ResetPowerBar();
        }
    }

   public void ResetPowerBar()
    {
        PowerBar.GetComponent<SpriteRenderer>().sprite = PowerBarSprites[0];
    }
    IEnumerator DestroyBlastObject(GameObject blast)
    {
        yield return new WaitForSeconds(0.8f);
        animator.SetBool("PowerBlast", false);
        GetComponent<SpriteRenderer>().sprite = DefaultSprite;
        Destroy(blast);
        rb.drag = currentDrag;
        rb.angularDrag = 0.05f;
        SetTrailColor();
    }




    private void OnTriggerEnter2D(Collider2D other)
    {
        
        if(other.gameObject.CompareTag("Enemy"))        
        {
            // An enemy stays harmless until the player leaves it. So the first touch collects it,
            // and only a later touch of a deadly one ends the round.
            if(other.gameObject.GetComponent<EnemyLogic>().isDeadly)
            {
                audioSource.PlayOneShot(AlarmSound, 1);
                GameManager.instance.GameOver();
            }
            else
            {
                audioSource.PlayOneShot(PillowSound, 1);
                IncreasePowerLvl();
                GameManager.instance.UpdateScore(ScorePerCollect);
            }
        }
                
        
    }

    void IncreasePowerLvl()
    {
        PowerLvl++;
        // The index equals the new level, up to the last sprite, so sprite 0 is the empty bar.
        PowerBar.GetComponent<SpriteRenderer>().sprite = PowerBarSprites[Mathf.Min(PowerLvl, PowerBarSprites.Length - 1)];
        SetTrailColor();
    }

    /// <summary>
    /// Uses the same thresholds as TriggerBlast, so the trail color shows which blast tier is
    /// ready. All three trails get one solid color.
    /// </summary>
    void SetTrailColor()
    {
        if(PowerLvl >= Blast3PowerNeeded)
        {
            Trail1.GetComponent<TrailRenderer>().startColor = PowerLvl3Color;
            Trail1.GetComponent<TrailRenderer>().endColor = PowerLvl3Color;

            Trail2.GetComponent<TrailRenderer>().startColor = PowerLvl3Color;
            Trail2.GetComponent<TrailRenderer>().endColor = PowerLvl3Color;
            
            Trail3.GetComponent<TrailRenderer>().startColor = PowerLvl3Color;
            Trail3.GetComponent<TrailRenderer>().endColor = PowerLvl3Color;
        }
        else if(PowerLvl >= Blast2PowerNeeded)
        {
            Trail1.GetComponent<TrailRenderer>().startColor = PowerLvl2Color;
            Trail1.GetComponent<TrailRenderer>().endColor = PowerLvl2Color;

            Trail2.GetComponent<TrailRenderer>().startColor = PowerLvl2Color;
            Trail2.GetComponent<TrailRenderer>().endColor = PowerLvl2Color;
            
            Trail3.GetComponent<TrailRenderer>().startColor = PowerLvl2Color;
            Trail3.GetComponent<TrailRenderer>().endColor = PowerLvl2Color;
        }
        else if(PowerLvl >= Blast1PowerNeeded)
        {
            Trail1.GetComponent<TrailRenderer>().startColor = PowerLvl1Color;
            Trail1.GetComponent<TrailRenderer>().endColor = PowerLvl1Color;

            Trail2.GetComponent<TrailRenderer>().startColor = PowerLvl1Color;
            Trail2.GetComponent<TrailRenderer>().endColor = PowerLvl1Color;
            
            Trail3.GetComponent<TrailRenderer>().startColor = PowerLvl1Color;
            Trail3.GetComponent<TrailRenderer>().endColor = PowerLvl1Color;
        }
        else
        {
            Trail1.GetComponent<TrailRenderer>().startColor = PowerLvl0Color;
            Trail1.GetComponent<TrailRenderer>().endColor = PowerLvl0Color;

            Trail2.GetComponent<TrailRenderer>().startColor = PowerLvl0Color;
            Trail2.GetComponent<TrailRenderer>().endColor = PowerLvl0Color;
            
            Trail3.GetComponent<TrailRenderer>().startColor = PowerLvl0Color;
            Trail3.GetComponent<TrailRenderer>().endColor = PowerLvl0Color;
        }
    }

    void ResetPlayer()
    {
        // The bottom edge of the view at the near clip plane, in world units.
        float minY = mainCamera.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane)).y;

        if(transform.position.y < minY)
        {
            // Trails are hidden during the jump so the move is not drawn as a streak. DelayTrail
            // shows them again 0.4 seconds later.
            Trail1.SetActive(false);
            Trail2.SetActive(false);
            Trail3.SetActive(false);
            // Mirrors y about zero; for example, a minY of -6 moves the player to y 6.
            transform.position = new Vector3(transform.position.x, -minY, transform.position.z);
            GameManager.instance.UpdateScore(ScorePerLoop);
            GameManager.instance.StartCoroutine(DelayTrail());
        }
    }

    IEnumerator DelayTrail()
    {
        yield return new WaitForSeconds(0.4f);
            Trail1.SetActive(true);
            Trail2.SetActive(true);
            Trail3.SetActive(true);
    }
    /// <summary>
    /// Turning simulation on or off starts or freezes the body's physics and collisions.
    /// </summary>
    public void EnablePlayer()
    {
        rb.simulated = true;
    }

    public void DisablePlayer()
    {
        
        rb.simulated = false;
    }

    /// <summary>
    /// Puts the player back at a fixed spawn point, upright and with no power.
    /// </summary>
    public void InitPlayerPos()
    {
        PowerLvl = 0;
        gameObject.transform.position = new Vector3(0.21f, 10f, 0);
        transform.rotation = Quaternion.identity;
    }



}
