/*
 * Button handlers that hide the title menu, hide the game-over panel, or quit the application.
 */
using UnityEngine;

public class TitleScreenButtons : MonoBehaviour
{

    public GameObject GameMenuUI;
    public GameObject GameOverUI;

    public void NewGame()
    {
        GameMenuUI.SetActive(false);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
    
    public void HideGameOverUI()
    {
        GameOverUI.SetActive(false);
    }
}
