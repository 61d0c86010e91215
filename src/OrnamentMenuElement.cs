using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the ornaments menu: the name, the current level's description, the next level's
/// price and the buy button.
/// </summary>
public class OrnamentMenuElement : MonoBehaviour
{
    [SerializeField] private Text nameTxt;
    [SerializeField] private Text descriptionTxt;
    [SerializeField] private Text priceTxt;
    [SerializeField] private Image icon;
    [SerializeField] private Button upgradeBtn;

    private Ornament ornament;
    private LocationSettings locationSettings;

    public void SetOrnament(Ornament ornament, LocationSettings locationSettings)
    {
        this.ornament = ornament;
        this.locationSettings = locationSettings;
        nameTxt.text = ornament.ornamentDisplayName;
        upgradeBtn.onClick.AddListener(() => GameManager.Instance.UpgradeOrnament(ornament.ornamentName));
        UpdateButtonState();
    }

    /// <summary>
    /// The button stays off at the last level, past which UpgradeOrnament finds no level.
    /// </summary>
    public void UpdateButtonState()
    {
        Dictionary<string, int> ornamentLevels = GameManager.Instance.progress.locationProgressList[locationSettings.locationNumber].ornamentLevels;
        int currentLevel = ornamentLevels.ContainsKey(ornament.ornamentName) ? ornamentLevels[ornament.ornamentName] : 0;
        OrnamentLevelParameters parameters = ornament.levels.Find(q => q.level == currentLevel);
        bool lastLevel = currentLevel >= ornament.levels[ornament.levels.Count - 1].level;
        ulong price = parameters.nextLevelPrice * (ulong)locationSettings.multiplier;

        descriptionTxt.text = parameters.description;
        priceTxt.text = lastLevel ? "MAX" : NiceCurrencyFormat.GetValue(price, 2);
        icon.sprite = currentLevel > 0 ? ornament.activeSprite : ornament.inActiveSprite;
        upgradeBtn.interactable = !lastLevel && parameters.unlocksAtLevel <= GameManager.Instance.level && price <= GameManager.Instance.softCurrency;
    }
}
