/*
 * Shows only the location whose index matches GameManager's current location number, checking at
 * Start and again on each LOCATION_SWITCHED event. Every other listed location object is
 * deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationsManager : MonoBehaviour
{
    [SerializeField] private List<GameObject> locations;

    #region events
    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.LOCATION_SWITCHED, LocationSwitched);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.LOCATION_SWITCHED, LocationSwitched);
    }
    #endregion

    void Start()
    {
        LocationSwitched();
    }

    private void LocationSwitched()
    {
        for (int i = 0; i < locations.Count; i++)
        {
            if (i == GameManager.Instance.currentLocationNumber)
            {
                locations[i].SetActive(true);
            }
            else
            {
                locations[i].SetActive(false);
            }
        }
    }
}
