/*
 * Spawns short-lived stars at random spots within ±rangeX and ±rangeY around the parent: the first
 * after one second, then one every half second until stopped. Each star grows in 0.25 s, shrinks
 * in 0.25 s, and is destroyed at 0.5 s.
 */
using DG.Tweening;
using UnityEngine;

public class ShiningStars : MonoBehaviour
{
    [SerializeField]
    GameObject starPrefab;
    [SerializeField]
    Transform parent;

    [Space(10)]
    [SerializeField]
    float rangeX;
    [SerializeField]
    float rangeY;

    public void StartShining()
    {
        InvokeRepeating("SpawnStar", 1.0f, 0.5f);
    }

    void SpawnStar()
    {
        var star = Instantiate(starPrefab);
        star.transform.SetParent(parent);

        star.GetComponent<RectTransform>().anchoredPosition = new Vector2(Random.Range(-rangeX, rangeX), Random.Range(-rangeY, rangeY));

        star.SetActive(true);

        star.transform.DOScale(1, 0.25f).OnComplete(() => 
        { 
            star.transform.DOScale(0.25f, 0.25f); 
        });

        Destroy(star, 0.5f);
    }

    public void StopShining()
    {
        CancelInvoke("SpawnStar");
    }
}
