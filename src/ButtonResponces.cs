/*
 * Plays a quick punch-scale tween on the play or quit button. Only after that tween completes does
 * it load the game scene or quit the application.
 */
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine;

public class ButtonResponces : MonoBehaviour

{
    [SerializeField]private GameObject QuitButton, PlayButton;

    private void StartGame()
    {
        SceneManager.LoadScene("GameScene");
    }
    
    private void QuitTheGame()
    {
        Application.Quit();
    }

    public void animationPlay()
    {
        // The punch is 0.2 scale over 0.3 seconds, so the scene load waits for it to finish.
        PlayButton.transform.DOPunchScale(new Vector2(0.2f, 0.2f), 0.3f, 10, 1f).OnComplete(StartGame);
    }
    
    public void animationQuit()
    {
        QuitButton.transform.DOPunchScale(new Vector2(0.2f, 0.2f), 0.3f, 10, 1f).OnComplete(QuitTheGame);
    }
}
