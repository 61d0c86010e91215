/*
 * Shows a full-screen loading panel, then fades it out over one second before hiding it. Tweens
 * are tagged with this object's instance ID, so each call first kills any fade still running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Preloader : MonoBehaviour
{
    [SerializeField]
    GameObject loadingScreenPanel;
    [SerializeField]
    Image loadingImagePanel;

    public void StartLoadingScreen()
    {
        DOTween.Kill(gameObject.GetInstanceID());
        loadingScreenPanel.SetActive(true);
        loadingImagePanel.color = new Color32(80, 100, 120, 255);
    }

    public void StopLoadingScreen()
    {
        DOTween.Kill(gameObject.GetInstanceID());

        loadingImagePanel.color = new Color32(80, 100, 120, 255);

        loadingImagePanel.DOFade(0, 1).OnComplete(() => 
        { 
            loadingScreenPanel.SetActive(false); 
        }).SetId(gameObject.GetInstanceID());
    }
}
