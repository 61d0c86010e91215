/*
 * Runs one location's ride loop. Every spawnPeriod seconds it takes customers from the Lobby on
 * the same object and sends each one, staggered, down the slides of the active slide pack. The
 * spawn period, the ticket price and the active pack and slides all come from LocationSettings
 * entries matching the location's saved upgrade levels, and they are recomputed when the matching
 * upgrade events fire. The exit indicators fill with the timer to show the time left until the
 * next wave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CustomerSpawner : MonoBehaviour
{
    [SerializeField] private LocationSettings locationSettings;
    [SerializeField] private List<GameObject> slidesByLevel;
    [SerializeField] private List<Image> exitIndicators;
    [SerializeField] private AudioClip discoverNewSlideSfx;

    /// <summary>
    /// Maps each slide to the number of customers it gets per wave. UpgradeSlides rebuilds it, and
    /// only slides with a positive count are present.
    /// </summary>
    private Dictionary<Slide, int> customersPerSlide;
    private Lobby lobby;

    private float timer;
    private float spawnPeriod;
    private int ticketPriceNormal;
    private bool firstOpen = true; //to prevent camera zooom out when starting the game

    /// <summary>
    /// Indicators of the slides in use; only these are filled each frame.
    /// </summary>
    private List<Image> exitIndicatorsActive;

    #region events
    void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.UPGRADE_SPEED, SetSpawnPeriod);
        EventManager.Instance.StartListening(EventKind.UPGRADE_TICKET, SetTicketPrice);
        EventManager.Instance.StartListening(EventKind.UPGRADE_SLIDES, UpgradeSlides);
    }

    void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.UPGRADE_SPEED, SetSpawnPeriod);
        EventManager.Instance.StopListening(EventKind.UPGRADE_TICKET, SetTicketPrice);
        EventManager.Instance.StopListening(EventKind.UPGRADE_SLIDES, UpgradeSlides);
    }
    #endregion

    void Start()
    {
        // Order matters: UpgradeSlides fills the dictionary and indicator list that Update reads.
        // Because firstOpen becomes false inside it, the camera zoom is applied here explicitly.
        timer = 0;
        SetSpawnPeriod();
        SetTicketPrice();
        UpgradeSlides();
        lobby = GetComponent<Lobby>();

        SetupCameraZoom();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        for (int i = 0; i < exitIndicatorsActive.Count; i++)
        {
            // The fill runs from 0 to 1 across the period; for example, 1.5 seconds into a
            // 3-second period shows half full.
            exitIndicatorsActive[i].fillAmount = (timer / spawnPeriod);
        }

        if (timer >= spawnPeriod)
        {
            SendCustomersDownTheSlide();
        }
    }

    private void SendCustomersDownTheSlide()
    {
        // The timer is reset to zero, so any time past the period is dropped rather than carried
        // into the next wave.
        timer = 0;

        foreach (KeyValuePair<Slide, int> pair in customersPerSlide)
        {
            float customerDelay = 0.5f;
            float slidePackSpeed = 3f;
            // The default spacing is 0.5 seconds per customer. If a wave would not fit in the
            // period, the spacing shrinks and the slide speed rises to match; for example, with a
            // period of 2 and 8 customers, 2 < 4, so delay = 2 / 8 * 0.75 = 0.1875 and speed = 3 *
            // 0.5 / 0.1875 = 8.
            if (spawnPeriod < (pair.Value * 0.5f))
            {
                customerDelay = spawnPeriod / pair.Value * 0.75f;
                slidePackSpeed = slidePackSpeed * 0.5f / customerDelay;
            }

            for (int i = 0; i < pair.Value; i++)
            {
                // The lobby returns null when it is empty or when its head customer is still
                // active, and that slot is skipped for this wave.
                Customer c = lobby.GetCustomerOutOfLobby();
                if (c != null)
                {
                    c.AssignSpawner(this);
                    StartCoroutine(SendCustomerWithDelay(i * customerDelay, pair.Key, c, slidePackSpeed));
                }
            }
        }
    }

    private IEnumerator SendCustomerWithDelay(float delay, Slide slide, Customer customer, float slideSpeed)
    {
        yield return new WaitForSeconds(delay);
        slide.SendCustomerDownTheSlide(customer, slideSpeed);
    }

    private void SetSpawnPeriod()
    {
        // The speedFactor of the entry matching the saved speed level is used directly as the
        // seconds between waves.
        spawnPeriod = locationSettings.speedLevels.Find(q => q.level == GameManager.Instance.progress.locationProgressList[locationSettings.locationNumber].slidingPeriodLevel).speedFactor;
    }

    private void SetTicketPrice()
    {
        // Ticket income for the saved level times the location multiplier; the boost cash
        // multiplier is applied later, in GetTicketPrice.
        ticketPriceNormal = locationSettings.ticketLevels.Find(q => q.level == GameManager.Instance.progress.locationProgressList[locationSettings.locationNumber].ticketLevel).ticketIncome;
        ticketPriceNormal *= locationSettings.multiplier;
    }

    private void UpgradeSlides()
    {
        // Only the pack at the saved slidePackLevel stays active. Deactivating a previously active
        // pack first raises NEW_SLIDE_PACK, so customers riding it go back to the pool.
        SlidesParameters parameters = locationSettings.slidesLevels.Find(q => q.level == GameManager.Instance.progress.locationProgressList[locationSettings.locationNumber].slidesLevel);

        //put on/off slide packs based on level
        for (int i = 0; i < slidesByLevel.Count; i++)
        {
            if (i == parameters.slidePackLevel)
            {
                slidesByLevel[i].SetActive(true);
            }
            else
            if (slidesByLevel[i].activeSelf == true)
            {
                EventManager.Instance.TriggerEvent(EventKind.NEW_SLIDE_PACK);
                slidesByLevel[i].SetActive(false);
            }
        }

        customersPerSlide = new Dictionary<Slide, int>();
        exitIndicatorsActive = new List<Image>();
        // Three slides per pack: child i of the pack pairs with exitIndicators[i] and
        // customersPerSlide[i].
        for (int i = 0; i < 3; i++)
        {
            bool newSlideUnlocked = false;
            exitIndicators[i].fillAmount = 0f; //for discovery of new slide

            if (parameters.customersPerSlide[i] > 0)
            {
                Slide s = slidesByLevel[parameters.slidePackLevel].transform.GetChild(i).GetComponent<Slide>();

                // A slide child that is still inactive counts as newly unlocked.
                if (!slidesByLevel[parameters.slidePackLevel].transform.GetChild(i).gameObject.activeSelf)
                {
                    newSlideUnlocked = true;

                    //open slotted slide (if needed) with dust effect
                    slidesByLevel[parameters.slidePackLevel].transform.GetChild(i).gameObject.SetActive(true);
                    s.PlayParticleEffect();
                }

                exitIndicatorsActive.Add(exitIndicators[i]);
                customersPerSlide.Add(s, parameters.customersPerSlide[i]);
            }

            // firstOpen holds back the zoom, the event and the sound during the call from Start,
            // so only later upgrades announce new slides.
            if (newSlideUnlocked == true && firstOpen == false)
            {
                SetupCameraZoom();
                EventManager.Instance.TriggerEvent(EventKind.NEW_SLIDE);

                AudioManager.Instance.PlaySfx(discoverNewSlideSfx);
            }
        }

        firstOpen = false;
    }

    private void SetupCameraZoom()
    {
        // at max level of slides - at with delay spawning slides
        if (locationSettings.slidesLevels.Find(q => q.level == GameManager.Instance.progress.locationProgressList[locationSettings.locationNumber].slidesLevel).slidePackLevel == 2)
        {
            Camera camera = Camera.main;
            if (camera.fieldOfView < 40)
            {
                camera.DOFieldOfView(40f, 1f);
            }
        }
    }

    public LocationSettings GetLocationSettings()
    {
        return locationSettings;
    }

    public int GetTicketPrice()
    {
        // Computed on each call, so a change to the boost multiplier applies to the next payout.
        return BoostButtons.cashMultiplier * ticketPriceNormal;
    }
}
