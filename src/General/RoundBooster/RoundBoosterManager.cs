/*
 * Drives the round booster offer panel through three states. ShowBooster picks the next booster in
 * rotation, slides the panel in and enters VideoWaiting, where Update drains a progress ring; if
 * it empties, the offer closes and RoundBoosterTimer restarts. Clicking the panel requests a
 * rewarded ad, and OnVideoWatched starts the offered booster, closes the panel, restarts the
 * booster timer and counts the booster's duration in Activated before returning to Disabled.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace General.RoundBooster
{
    public class RoundBoosterManager : MonoBehaviour
    {
        public static RoundBoosterManager Instance;

        [SerializeField]
        private List<BoosterBase> boosters = null;

        [SerializeField]
        private GameObject parent = null;

        [SerializeField]
        private Animator pulseAnimator = null;

        [SerializeField]
        private Image videoWaitingProgressbar = null;

        [SerializeField]
        private Image iconImage1 = null;

        [SerializeField]
        private Image iconImage2 = null;

        private enum State
        {
            Disabled,
            VideoWaiting,
            Activated
        }

        // default values
        private State state = State.Disabled;
        /// <summary>
        /// Length of the offer window in seconds; also the divisor for the progress ring fill.
        /// </summary>
        private float videoWaitingDuration = 30f;
        private float boosterDuration = 30f;

        /// <summary>
        /// Captured in ShowBooster so OnVideoWatched starts whichever booster was offered.
        /// </summary>
        private Action startBoosterAction;
        private Action onWaitingVideoTimeOver;
        private ShiningStars shiningStars;

        private float timer;

        private int boostersCounter;

        private void Awake()
        {
            Instance = this;
            shiningStars = GetComponent<ShiningStars>();
        }

        public BoosterBase GetBoosterByIndex(int index)
        {
            return boosters[index];
        }

        public void ShowBooster()
        {
            // Boosters are offered in list order and wrap around: with three boosters, a counter
            // of 2 shows the third and resets to 0.
            BoosterBase booster = boosters[boostersCounter];

            boostersCounter++;

            if (boostersCounter == boosters.Count)
            {
                boostersCounter = 0;
            }
            
            // The as cast yields null for another subclass, and a null Unity object tests false,
            // so each check passes only for a booster of that type.
            if(booster as ProfitBooster)
            {
                AnalyticsManager.Instance.SendEvent("roundBooster_profitx2_appear");
            }
            if(booster as SpeedBooster)
            {
                AnalyticsManager.Instance.SendEvent("roundBooster_speed_appear");
            }
            if(booster as CustomersBusBooster)
            {
                AnalyticsManager.Instance.SendEvent("roundBooster_customers_bus_appear");
            }

            boosterDuration = booster.Duration;

            parent.SetActive(true);
            parent.GetComponent<Animator>().SetTrigger("SlideIn");

            timer = videoWaitingDuration;
            startBoosterAction = booster.StartEffect;
            onWaitingVideoTimeOver = GetComponent<RoundBoosterTimer>().StartTimer;
            videoWaitingProgressbar.sprite = booster.CircleSprite;
            iconImage1.sprite = booster.IconSprite;
            iconImage2.sprite = booster.IconSprite;
            state = State.VideoWaiting;

            shiningStars.StartShining();
            Invoke("StartBounceAnimation",1);
        }

        private void StartBounceAnimation()
        {
            pulseAnimator.SetTrigger("StartBounce");
        }

        private void Update()
        {
            switch (state)
            {
                case State.VideoWaiting:
                    if (timer > 0)
                    {
                        timer -= Time.unscaledDeltaTime;
                        // Fill goes from 1 down to 0; for example 15 seconds left of 30 gives 0.5.
                        videoWaitingProgressbar.fillAmount = timer / videoWaitingDuration;
                    }
                    else
                    {
                        // The offer expired unwatched, so the countdown to the next offer
                        // restarts.
                        onWaitingVideoTimeOver();
                        shiningStars.StopShining();
                        Disable();
                    }
                    break;
                case State.Activated:
                    if (timer > 0)
                    {
                        timer -= Time.unscaledDeltaTime;
                    }
                    else
                    {
                        // Only the state resets here; the booster ends its own effect through its
                        // own countdown.
                        Disable();
                    }
                    break;
            }
        }

        public void Disable()
        {
            // In the Activated state the panel already slid out in OnVideoWatched, so the trigger
            // is only sent while the offer is still on screen.
            if (state != State.Activated)
            {
                parent.GetComponent<Animator>().SetTrigger("SlideOut");
            }
            state = State.Disabled;
        }

        public void OnClick_WatchVideo()
        {
            // Ignores clicks once the offer has expired or a booster is already running.
            if (state == State.VideoWaiting)
            {
                AdvertisementManager.Instance.ShowRewardedAdToActivateRoundBooster();
            }
        }

        public void OnVideoWatched()
        {
            pulseAnimator.SetTrigger("StopBounce");
            timer = boosterDuration;
            // Relies on ShowBooster having run first, since startBoosterAction is unset until
            // then.
            startBoosterAction();
            shiningStars.StopShining();
            parent.GetComponent<Animator>().SetTrigger("SlideOut");
            GetComponent<RoundBoosterTimer>().StartTimer();
            state = State.Activated;
        }
    }
}
