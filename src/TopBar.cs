/*
 * Keeps the top bar in step with game state: the coin count, the player level, the current
 * location's level progress bar and a level-up button. Coin increases animate from the last amount
 * shown, while decreases and location switches redraw at once. Each LEVEL_UP event both refreshes
 * the level text and reveals the level-up button. Pressing that button hides it and raises
 * OPEN_LEVEL_UP.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBar : MonoBehaviour
{    
    [SerializeField] private Image progressBar;
    [SerializeField] private Text coinsTxt;
    [SerializeField] private Text levelTxt;    
    [SerializeField] private Button settingsBtn;
    [SerializeField] private Button lvlUpBtn;

    /// <summary>
    /// Loaded in Start and read by RenderProgressBar, so Start must fetch it before its first
    /// render.
    /// </summary>
    private GlobalSettings settings;
    /// <summary>
    /// The last value shown in coinsTxt, used as the starting point of the next animation.
    /// </summary>
    private ulong lastRenderedAmount = 0;

    private void OnEnable()
    {
        EventManager.Instance.StartListening (EventKind.PLAYER_SOFT_CURRENCY_UPDATED, RenderCoins);
        EventManager.Instance.StartListening (EventKind.LEVEL_UP, RenderLevel);
        EventManager.Instance.StartListening (EventKind.LEVEL_UP, LevelUp);
        EventManager.Instance.StartListening (EventKind.UPDATE_PLAYER_PROGRESS, RenderProgressBar);
        EventManager.Instance.StartListening (EventKind.LOCATION_SWITCHED, LocationSwitched);
        
        settingsBtn.onClick.AddListener (Settings);
        lvlUpBtn.onClick.AddListener (LevelUpButtonPressed);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening (EventKind.PLAYER_SOFT_CURRENCY_UPDATED, RenderCoins);
        EventManager.Instance.StopListening (EventKind.LEVEL_UP, RenderLevel);
        EventManager.Instance.StopListening (EventKind.LEVEL_UP, LevelUp);
        EventManager.Instance.StopListening (EventKind.UPDATE_PLAYER_PROGRESS, RenderProgressBar);
        EventManager.Instance.StopListening (EventKind.LOCATION_SWITCHED, LocationSwitched);
        
        settingsBtn.onClick.RemoveAllListeners();
        lvlUpBtn.onClick.RemoveAllListeners();        
    }    

    private void Start()
    {        
        settings = GameManager.Instance.GetGlobalSettings();
        LocationSwitched();
        RenderLevel();
        RenderProgressBar();
    }   
    

    private void LocationSwitched() 
    {        
        // Resets the baseline without animating, so a location switch redraws the balance instead
        // of counting between two unrelated amounts.
        lastRenderedAmount = GameManager.Instance.softCurrency;
        coinsTxt.text = NiceCurrencyFormat.GetValue (GameManager.Instance.softCurrency, minSplitValue: 2);
        RenderProgressBar();
    }

    private void RenderCoins() 
    {                       
        // Only gains animate; a lower or equal value is written immediately.
        if (GameManager.Instance.softCurrency > lastRenderedAmount)
        {
            Utilities.LerpTextCoins (coinsTxt, lastRenderedAmount, GameManager.Instance.softCurrency, 0.35f);
        } else {
            coinsTxt.text = NiceCurrencyFormat.GetValue ( GameManager.Instance.softCurrency, minSplitValue: 2 );
        }
        
        lastRenderedAmount = GameManager.Instance.softCurrency;
    }

    private void RenderLevel() 
    {
        levelTxt.text = "Level " + GameManager.Instance.level.ToString();
    }

    private void RenderProgressBar()
    {
        // Uses the current location's own level and progress, not the GameManager.level shown in
        // levelTxt.
        int realLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].locationLevel; 
        ulong pointsMaxValue = settings.levels.Find (q => q.level == realLevel).pointsToLevelUp;       
        ulong multiplier = (ulong) GameManager.Instance.GetCurrentLocationSettings().multiplier;
        pointsMaxValue *= multiplier;
        // Fill is progress divided by the scaled threshold: pointsToLevelUp of 200 with multiplier
        // 3 gives 600, so progress of 150 fills 0.25.
        progressBar.fillAmount = (float) GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].locationLevelProgress / (float) pointsMaxValue;
    }

    private void Settings()
    {
        EventManager.Instance.TriggerEvent (EventKind.OPEN_SETTINGS_MENU);
    }

    private void LevelUp()
    {
        lvlUpBtn.gameObject.SetActive (true);
    }

    private void LevelUpButtonPressed()
    {
        lvlUpBtn.gameObject.SetActive (false);
        EventManager.Instance.TriggerEvent (EventKind.OPEN_LEVEL_UP);
    }
}
