/*
 * Holds customers waiting to ride as a queue of hidden objects, up to a capacity computed from the
 * location's upgrade level, with a billboard showing count/capacity. Customers enter by moving 2
 * units forward and then vanishing, by vanishing at once, or in bulk from a bus, and the spawner
 * takes them out one at a time. LocationSettings is read from the CustomerSpawner on the same
 * object, so that component must be present before Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class Lobby : MonoBehaviour
{
    [SerializeField] private TextMeshPro billboardText;

    private LocationSettings locationSettings;
    private int lobbyCapacity;

    /// <summary>
    /// A queued customer that is still active is treated as not yet ready to leave.
    /// </summary>
    private Queue<Customer> customersInLobby;

    #region events
    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.UPGRADE_LOBBY_CAPACITY, SetLobbyCapacity);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.UPGRADE_LOBBY_CAPACITY, SetLobbyCapacity);
    }
    #endregion

    private void Start()
    {
        customersInLobby = new Queue<Customer>();
        locationSettings = GetComponent<CustomerSpawner>().GetLocationSettings();
        SetLobbyCapacity();
    }

    private void SetLobbyCapacity()
    {
        // Recomputed on UPGRADE_LOBBY_CAPACITY, and the billboard refreshes right away.
        lobbyCapacity = BalanceMath.CalculateLobbyCapacity(locationSettings, GameManager.Instance.progress.locationProgressList[locationSettings.locationNumber].lobbyCapacityLevel);
        billboardText.text = customersInLobby.Count.ToString() + "/" + lobbyCapacity.ToString();
    }

    public Customer GetCustomerOutOfLobby()
    {
        if (customersInLobby.Count > 0)
        {
            Customer customer = customersInLobby.Dequeue();

            // An active customer is still playing its walk-in tween. It is sent to the back of the
            // queue and null is returned, so the caller skips this slot rather than take a visible
            // customer.
            if (customer.gameObject.activeSelf)
            {
                customersInLobby.Enqueue(customer);
                return null;
            }

            // Reactivating hands the object to the caller; the billboard shows the count after
            // removal.
            customer.gameObject.SetActive(true);
            billboardText.text = customersInLobby.Count.ToString() + "/" + lobbyCapacity.ToString();
            return customer;
        }
        return null;
    }

    public bool IsLobbyFull()
    {
        return customersInLobby.Count >= lobbyCapacity;
    }

    public void PutCustomerInLobby(Customer customer)
    {
        if (customersInLobby.Count < lobbyCapacity)
        {
            // The customer is queued at once but hides only after the one-second move, a gap that
            // GetCustomerOutOfLobby covers.
            customer.transform.DOMove(customer.transform.position + new Vector3(0f, 0f, 2f), 1f).OnComplete (()=> { customer.gameObject.SetActive(false); });
            customersInLobby.Enqueue(customer);
            billboardText.text = customersInLobby.Count.ToString() + "/" + lobbyCapacity.ToString();
        }
    }

    public void PutCustomerInLobbyInvisibly(Customer customer)
    {
        if (customersInLobby.Count < lobbyCapacity)
        {
            customer.gameObject.SetActive(false);
            customersInLobby.Enqueue(customer);
            billboardText.text = customersInLobby.Count.ToString() + "/" + lobbyCapacity.ToString();
        }
    }

    public void PutCustomersFromBus(List<Customer> customers)
    {
        // Every customer in the list is added, and the billboard is refreshed once at the end.
        for (int i = 0; i < customers.Count; i++)
        {
            customers[i].gameObject.SetActive(false);
            customersInLobby.Enqueue(customers[i]);
        }

        billboardText.text = customersInLobby.Count.ToString() + "/" + lobbyCapacity.ToString();
    }
}
