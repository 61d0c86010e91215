/*
 * Plays the assigned particle system each time SHOW_COIN_SPLASH is raised while this component is
 * enabled; Drone raises it whenever it pays coins.
 */
using UnityEngine;

public class CoinSplashEffect : MonoBehaviour
{
    [SerializeField] private ParticleSystem particles;

    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.SHOW_COIN_SPLASH, ShowSplashEffect);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.SHOW_COIN_SPLASH, ShowSplashEffect);
    }

    private void ShowSplashEffect()
    {
        particles.Play();
    }
}
