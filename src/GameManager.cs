/*
 * Runs the round cycle. Space on the title starts the bed and title animations, and the bed's
 * fall-end event calls StartGame to enable the player and the spawner. The player's touch of a
 * deadly enemy calls GameOver, which hides the game UI, saves a beaten high score to PlayerPrefs,
 * stops the player and spawner, and resets position, power and score. Score is shared through
 * UpdateScore, which Player and EnemyLogic call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    static GameManager _instance;
    /// <summary>
    /// Found with FindObjectOfType on first use and cached afterwards.
    /// </summary>
    public static GameManager instance{
	get{ 
        if (_instance == null) {
                _instance = FindObjectOfType<GameManager>();
            }
        return _instance;
		}
	}
	
     public Canvas UI;
     public GameObject SceneBoundaryUp, SceneBoundaryLeft, SceneBoundaryRight;

     public GameObject GameStartUI, GameOverUI, PlayerGO;

     
    public AudioClip AlarmSound;
    AudioSource audioSource;


     
    public GameObject BedAnimationsGO;
    Animator BedAnimator;
    Animator TitleUIAnimator;
    Text PowerUseGuide;
    public Text TotalScoreText;
    Text HighScoreText;
    [HideInInspector] public bool GameStarted;
    int HighScore = 0;
    int Score = 0;
    
    
    void Start()
    {
        PowerUseGuide = UI.transform.Find("PowerUseGuide").GetComponent<Text>();
        HighScoreText = UI.transform.Find("HighScoreValue").GetComponent<Text>();
        // Falls back to 0 when no "highscore" key is stored yet.
        HighScore = PlayerPrefs.GetInt("highscore", HighScore);
        BedAnimator = BedAnimationsGO.GetComponent<Animator>();
        TitleUIAnimator = GameStartUI.GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        UpdateHighScoreUI();
        SetSceneBoundaries();
    }

    void Update()
    {
        // This only acts before a round. During play, Player reads the same key as the blast
        // input.
        if(Input.GetKeyDown("space") && !GameStarted)
        {
            StartTitleAnimation();
        }

        if(GameStarted)
        {
            UpdatePowerLvlUI();
        }
    }

    void UpdatePowerLvlUI()
    {
        // The threshold 4 is fixed here and is not read from Player.Blast1PowerNeeded.
        PowerUseGuide.gameObject.SetActive(Player.instance.PowerLvl >= 4);
    }
    void SetSceneBoundaries()
    {
        // Depth 30 picks the plane where the view's corners are measured. The boundaries are then
        // placed just outside it: 1.5 units above the top, and 0.5 units past the left and right
        // edges.
        Vector3 upperCorner = Camera.main.ViewportToWorldPoint(new Vector3(1,1,30));
        Vector3 bottomCorner = Camera.main.ViewportToWorldPoint(new Vector3(0,0,30));

        SceneBoundaryUp.transform.position = new Vector3(SceneBoundaryUp.transform.position.x,upperCorner.y + 1.5f,SceneBoundaryUp.transform.position.z);
        SceneBoundaryLeft.transform.position = new Vector3(bottomCorner.x - 0.5f,SceneBoundaryLeft.transform.position.y,SceneBoundaryLeft.transform.position.z);
        SceneBoundaryRight.transform.position = new Vector3(upperCorner.x + 0.5f,SceneBoundaryRight.transform.position.y,SceneBoundaryRight.transform.position.z);
    }

    void UpdateHighScoreUI()
    {
        HighScoreText.text = HighScore.ToString();
    }

    public void GameOver()
    {
        GameStarted = false;
        UI.gameObject.SetActive(false);
        BedAnimationsGO.SetActive(true);
        PlayerGO.SetActive(false);
        BedAnimator.SetTrigger("GameOver");
        Debug.Log(Score + "," + HighScore);
        // Only a strictly higher score is saved, so a tie keeps the stored value.
        if(Score > HighScore)
        {

            HighScore = Score;
            PlayerPrefs.SetInt("highscore", HighScore );   
            UpdateHighScoreUI();
        }
        Player.instance.DisablePlayer();
        Spawner.instance.StopSpawn();
        GameStartUI.SetActive(true);
        Debug.Log("Game Over");


        audioSource.PlayOneShot(AlarmSound, 1);
        ResetGame();
    }

    public void UpdateScore(int scoreAmount)
    {
        Score += scoreAmount;
        Debug.Log(TotalScoreText.text);
        TotalScoreText.text = Score.ToString();
    }

    public void StartTitleAnimation()
    {
        BedAnimator.SetTrigger("GameStarted");
        TitleUIAnimator.SetTrigger("GameStarted");
    }
    public void StartGame()
    {
        UI.gameObject.SetActive(true);
        PlayerGO.SetActive(true);
        
        GameStarted = true;
        GameStartUI.SetActive(false);
        Player.instance.EnablePlayer();
        Spawner.instance.StartSpawn();
    }

    public void ResetGame()
    {
        Player.instance.InitPlayerPos();
        Spawner.instance.RemoveAllEnemies();
        Player.instance.PowerLvl = 0;
        Player.instance.ResetPowerBar();
        Score = 0;
        // Called with 0 only to refresh the score text to "0".
        UpdateScore(0);
    }
}
