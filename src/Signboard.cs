/*
 * On start the sign bounces down to y 0.3 at its current x over _animationTime. GoToMenu loads the
 * MainMenu scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Signboard : MonoBehaviour
{
    [SerializeField] private float _animationTime;
    
    private void Start()
    {
        transform.DOMove(new Vector3(transform.position.x, 0.3f), _animationTime).SetEase(Ease.OutBounce);
    }

    public void GoToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
