/*
 * Drives one pooled customer through a ride. Slide builds a DOTween sequence that walks the
 * entrance, follows the slide and swim nodes, and then hands movement to the NavMeshAgent to walk
 * to the exit, after which the customer returns itself to its pool. Partway through, CustomerDone
 * pays the ticket price, shows a splash and a floating coin taken from the pool, and raises
 * CUSTOMER_HIT_POOL. OnEnable and OnDisable pause and resume the sequence and restart an
 * unfinished walk, so deactivating the object mid-ride suspends it. ActivateAgent must run before
 * any agent use, because it is the only place nmAgent is fetched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class Customer : MonoBehaviour
{
    private NavMeshAgent nmAgent;
    private CustomersObjectPool pool;
    private CustomerSpawner spawner;
    /// <summary>
    /// Sequence of the current ride. It is kept so enable and disable can pause it and
    /// NewSlidePackUnlocked can kill it, and it is cleared once the customer goes back to the pool.
    /// </summary>
    private Sequence tweenSequence;
    
    /// <summary>
    /// True from Slide until the sequence completes or is cut short. Boost events use it to choose
    /// the slide particles over the walking stars.
    /// </summary>
    private bool sliding;
    private bool speedUp;
    /// <summary>
    /// Set when the sequence ends and the exit walk begins, and cleared when the exit callback
    /// returns the customer to the pool.
    /// </summary>
    private bool walkingToFinish;
    /// <summary>
    /// Starts true so that a fresh customer does not resume a walk in OnEnable; it stays false
    /// while WaitForDestinationToBeReached is waiting.
    /// </summary>
    private bool destinationReached = true;
    /// <summary>
    /// lastDestination and callback remember the pending walk, because disabling the object stops
    /// its coroutine and OnEnable must restart it with the same target and action.
    /// </summary>
    private Vector3 lastDestination;
    private UnityAction callback;
    private Animator animator;
    private GameObject speedParticles;
    private GameObject speedParticlesStars;
    
    #region enable/disable funcs
    private void OnEnable()
    {
        // resuming tween sliding if necessary
        if (tweenSequence != null)
        {
            // Undoes the pause set in OnDisable; this only works while the two TogglePause calls
            // stay paired.
            tweenSequence.TogglePause();
        }
            
        // resuming walking to destination if necessary
        if (nmAgent != null && nmAgent.enabled == true && !destinationReached)
        {
            // The walk coroutine ended when the object was disabled, so it is started again toward
            // the same target with the same callback.
            SetDestination(lastDestination, callback);
        }

        // sending customer to exit if sliding script didnt manage to activate agent before we came back from pause
        if (walkingToFinish == true)
        {
            // If the object was inactive when the sequence completed, the exit walk was never
            // started, so the customer goes straight back to the pool instead.
            tweenSequence = null;
            nmAgent.enabled = false;
            walkingToFinish = false;
            pool.ReturnToPool(this);
        }

        // Subscribed only while enabled, so pooled inactive customers ignore boost and slide-pack
        // events.
        EventManager.Instance.StartListening(EventKind.START_BOOST, StartSpeedParticles);
        EventManager.Instance.StartListening(EventKind.STOP_BOOST, StopSpeedParticles);
        EventManager.Instance.StartListening(EventKind.NEW_SLIDE_PACK, NewSlidePackUnlocked);
    }

    private void OnDisable()
    {
        if (tweenSequence != null)
        {
            tweenSequence.TogglePause();
        }

        EventManager.Instance.StopListening(EventKind.START_BOOST, StartSpeedParticles);
        EventManager.Instance.StopListening(EventKind.STOP_BOOST, StopSpeedParticles);
        EventManager.Instance.StopListening(EventKind.NEW_SLIDE_PACK, NewSlidePackUnlocked);
    }
    #endregion

    void Awake()
    {
		animator = transform.GetComponentInChildren<Animator>();
        // Both child objects must exist under these names, otherwise Find returns null and the
        // .gameObject access throws.
        speedParticles = transform.Find("SpeedParticles").gameObject;
        speedParticlesStars = transform.Find("SpeedParticlesStars").gameObject;
        speedParticles.SetActive(false);
        speedParticlesStars.SetActive(false);
    }

    public void AssignPool(CustomersObjectPool p)
    {
        pool = p;
    }

    public void AssignSpawner(CustomerSpawner s)
    {
        spawner = s;
    }

    /// <summary>
    /// Builds the whole ride as one sequence: the entrance segment, a short hop to the slide start,
    /// a linear move plus rotation for each slide node, the payout callback, a hop into the swim
    /// path, and then its nodes. Each node segment lasts distance / slideSpeed; for example, nodes
    /// 6 units apart at speed 3 take 2 seconds. entrancePath needs at least two nodes, and the
    /// other paths need at least one.
    /// </summary>
    public void Slide(List<Transform> entrancePath, List<Transform> slidePath, List<Transform> swimingPath, Vector3 exit, float slideSpeed)
    {
        sliding = true;
        if (speedUp)
        {
            speedParticlesStars.SetActive(false);
            speedParticles.SetActive(true);
        }

        // Animator State is set to 1 here and while walking, 2 on the slide, 3 after the payout,
        // and 0 when a walk ends.
        animator.SetInteger("State", 1);

        tweenSequence = DOTween.Sequence();
        // Snaps to the first entrance node, so the ride starts from the same pose wherever the
        // customer came from.
        transform.position = entrancePath[0].position;
        transform.rotation = entrancePath[0].rotation;

        //Before slides - entrance road motion
        float distanceLastEntranceNodeToSlideStart = Vector3.Distance(entrancePath[0].position, entrancePath[1].position);
        float entranceRoadLastNodeTime = distanceLastEntranceNodeToSlideStart / slideSpeed;

        tweenSequence.Append(transform.DOMove(entrancePath[1].position, entranceRoadLastNodeTime));
        //When starting slide
        tweenSequence.Append(transform.DOMove(slidePath[0].position, 0.1f / slideSpeed)
            .OnComplete(delegate ()
            {
                animator.SetInteger("State", 2);
            }
        ));

        //During slide - slide motion
        for (int i = 1; i < slidePath.Count; i++)
        {
            float distanceBetweenNodes = Vector3.Distance(slidePath[i].position, slidePath[i - 1].position);
            float moveTime = distanceBetweenNodes / slideSpeed;
            tweenSequence.Append(transform.DOMove(slidePath[i].position, moveTime).SetEase(Ease.Linear));
            // Join runs the rotation alongside the move just appended instead of after it.
            tweenSequence.Join(transform.DORotateQuaternion(slidePath[i].rotation, moveTime));
        }

        // The payout fires the moment the last slide node is reached, before the swim begins.
        tweenSequence.AppendCallback(CustomerDone);

        //After slide - before and after swimming motion
        tweenSequence.Append(transform.DOMove(swimingPath[0].position, 0.05f / slideSpeed));
        for (int i = 1; i < swimingPath.Count; i++)
        {
            float distanceBetweenNodes = Vector3.Distance(swimingPath[i].position, swimingPath[i - 1].position);
            float moveTime = distanceBetweenNodes / slideSpeed;
            tweenSequence.Append(transform.DOMove(swimingPath[i].position, moveTime).SetEase(Ease.Linear));
            tweenSequence.Join(transform.DORotateQuaternion(swimingPath[i].rotation, moveTime));
        }

        //Customers goes to Exit
        tweenSequence.OnComplete(delegate ()
        {
            sliding = false;
            nmAgent.enabled = true;
            walkingToFinish = true;

            // SetDestination starts a coroutine, which cannot start on an inactive object;
            // OnEnable covers this case through walkingToFinish.
            if (gameObject.activeSelf == true)
            {
                SetDestination(exit, delegate ()
                {
                    tweenSequence = null;
                    nmAgent.enabled = false;
                    walkingToFinish = false;
                    pool.ReturnToPool(this);
                });
            }
        });
    }

    /// <summary>
    /// Pays out and plays the feedback. The splash is placed at the customer's x/z at a fixed
    /// height, and its particle systems are stopped and then played so that a reused splash
    /// restarts. The price is added as currency and as progress, and a coin label rises and then
    /// fades.
    /// </summary>
    private void CustomerDone()
    {
        animator.SetInteger("State", 3);

        GameObject particles = pool.GetSplash();
        particles.transform.position = new Vector3(transform.position.x, 0.34f, transform.position.z);
        ParticleSystem[] particleSystems = particles.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop(); particleSystems[i].Play();
        }

        // The price already includes the boost multiplier and is read once, so the currency, the
        // label and the progress all get the same value.
        int ticketPrice = spawner.GetTicketPrice(); 
        GameManager.Instance.AddSoftCurrency(ticketPrice, spawner.GetLocationSettings().locationNumber);
        GameObject coin = pool.GetCoin();
        coin.transform.position = transform.position + Vector3.up;
        coin.transform.rotation = Camera.main.transform.rotation;
        TextMeshPro coinText = coin.transform.GetComponentInChildren<TextMeshPro>();
        SpriteRenderer coinSprite = coin.GetComponentInChildren<SpriteRenderer>();

        coinText.color = Color.white;
        coinSprite.color = Color.white;
        coinText.text = "+" + NiceCurrencyFormat.GetValue((ulong)ticketPrice, 2);

        coin.transform.localScale = new Vector3(0.5f, 0.5f);
        // The coin starts at half scale and grows to full scale over half a second while it rises.
        coin.transform.DOScale(Vector3.one, 0.5f);

        // The coin rises to world y 3 over one second and then fades for one second, so the coin
        // and splash stay out of their pools for about two seconds.
        coin.transform.DOMoveY(3f, 1f).OnComplete(delegate ()
        {
            CoinFadeOut(coinText, coinSprite, coin, particles);
        });

        GameManager.Instance.AddProgress(ticketPrice);
        EventManager.Instance.TriggerEvent(EventKind.CUSTOMER_HIT_POOL);
    }

    private void CoinFadeOut(TextMeshPro coinText, SpriteRenderer coinSpriteRenderer, GameObject coin, GameObject splash)
    {
        coinText.DOFade(0f, 1f);
        coinSpriteRenderer.DOFade(0f, 1f).OnComplete(delegate ()
        {
            // The coin and the splash go back to their pools together, once the sprite fade
            // completes.
            pool.ReturnCoinToPool(coin);
            pool.ReturnSplashToPool(splash);
        });
    }

    public void WarpAgent(Vector3 destination)
    {
        nmAgent.Warp(destination);
    }

    public void SetDestination(Vector3 destination, UnityAction action = null)
    {
        StartCoroutine(WaitForDestinationToBeReached(destination, action));
    }
    
    /// <summary>
    /// Sends the agent toward destination, records the target and action for OnEnable, then polls
    /// until the customer is within 1 unit. It then sets the animator to idle and runs action. When
    /// boost is on, the walking stars show for the length of the walk.
    /// </summary>
    private System.Collections.IEnumerator WaitForDestinationToBeReached(Vector3 destination, UnityAction action = null)
    {
        if (speedUp)
        {
            speedParticlesStars.SetActive(true);
            speedParticles.SetActive(false);
        }

        animator.SetInteger("State", 1);
        nmAgent.SetDestination(destination);
        lastDestination = destination;
        callback = action;
        destinationReached = false;


        // WaitUntil checks once per frame. If the object is disabled here, the coroutine ends and
        // destinationReached stays false.
        yield return new WaitUntil(() => ReachedDestination());
        destinationReached = true;

        if (speedUp)
        {
            speedParticlesStars.SetActive(false);
            speedParticles.SetActive(false);
        }
        animator.SetInteger("State", 0);

        if (action != null)
        {
            action();
        }
    }

    public bool ReachedDestination()
    {
        // Measures against the agent's current destination, not a passed target. Anything within 1
        // unit counts as arrived; for example, 0.8 units away returns true.
        return Vector3.Distance(transform.position, nmAgent.destination) <= 1f;
    }

    public void ActivateAgent(bool status)
    {
        // Fetches and caches the agent on the first call; every other agent use in the class
        // depends on this cache being filled.
        if (nmAgent == null)
        {
            nmAgent = transform.GetComponent<NavMeshAgent>();
        }

        nmAgent.enabled = status;
    }

    #region events
    private void StartSpeedParticles()
    {
        speedUp = true;

        // With boost on, a sliding customer shows the slide particles. A walking customer shows
        // stars only while it is more than 1 unit from its agent destination.
        if (sliding)
        {
            speedParticles.SetActive(true);
        }
        else
        {
            if (!ReachedDestination())
            {
                speedParticlesStars.SetActive(true);
            }
        }
    }
    
    private void StopSpeedParticles()
    {
        speedUp = false;

        speedParticles.SetActive(false);
        speedParticlesStars.SetActive(false);
    }

    /// <summary>
    /// When the slide pack changes, a customer mid-ride is stopped without completing its sequence,
    /// since Kill(false) skips OnComplete, and is returned to the pool. Customers that are walking
    /// are left alone.
    /// </summary>
    private void NewSlidePackUnlocked()
    {
        if (sliding)
        {
            if (tweenSequence != null)
            {
                tweenSequence.Kill(false);
            }

            sliding = false;
            tweenSequence = null;
            nmAgent.enabled = false;
            pool.ReturnToPool(this);
        }
    }
    #endregion
}
