/*
 * Restarts the game by reloading the scene named "main".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverScreen : MonoBehaviour
{
    public void ReStartGame()
    {
        SceneManager.LoadScene("main");
    }
}
