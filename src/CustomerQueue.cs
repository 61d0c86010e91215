using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The line in front of the lobby. Every customer-frequency period a customer from the pool joins
/// the back of the line while there is room, and the first in line goes into the lobby whenever
/// the lobby has room.
/// </summary>
public class CustomerQueue : MonoBehaviour
{
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private Transform firstPlace;
    [SerializeField] private Vector3 placeSpacing;
    [SerializeField] private Transform lobbyDoor;

    private CustomersObjectPool pool;
    private Lobby lobby;
    private LocationSettings locationSettings;
    private List<Customer> line = new List<Customer>();
    private Customer walkingIn;
    private int capacity;
    private float frequency;
    private float timer;

    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.UPGRADE_QUEUE_CAPACITY, SetQueueLevels);
        EventManager.Instance.StartListening(EventKind.UPGRADE_QUEUE_FREQUENCY, SetQueueLevels);
        EventManager.Instance.StartListening(EventKind.CUSTOMER_BUS_ARRIVED, BusArrived);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.UPGRADE_QUEUE_CAPACITY, SetQueueLevels);
        EventManager.Instance.StopListening(EventKind.UPGRADE_QUEUE_FREQUENCY, SetQueueLevels);
        EventManager.Instance.StopListening(EventKind.CUSTOMER_BUS_ARRIVED, BusArrived);
    }

    /// <summary>
    /// Must run after the Start of the pool and of the lobby, which make their lists. The lobby
    /// starts full, so the slides run from the first period.
    /// </summary>
    private void Start()
    {
        pool = GetComponent<CustomersObjectPool>();
        lobby = GetComponent<Lobby>();
        locationSettings = GetComponent<CustomerSpawner>().GetLocationSettings();
        SetQueueLevels();

        while (!lobby.IsLobbyFull())
        {
            lobby.PutCustomerInLobbyInvisibly(TakeFromPool(false));
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= frequency)
        {
            timer = 0f;
            if (line.Count < capacity)
            {
                Customer customer = TakeFromPool(true);
                customer.WarpAgent(spawnPoint.position);
                line.Add(customer);
                customer.SetDestination(PlaceInLine(line.Count - 1));
            }
        }

        if (line.Count > 0 && walkingIn == null && !lobby.IsLobbyFull() && line[0].ReachedDestination())
        {
            walkingIn = line[0];
            line.RemoveAt(0);
            walkingIn.SetDestination(lobbyDoor.position, EnterLobby);

            for (int i = 0; i < line.Count; i++)
            {
                line[i].SetDestination(PlaceInLine(i));
            }
        }
    }

    private void EnterLobby()
    {
        Customer customer = walkingIn;
        walkingIn = null;

        // A bus may have filled the lobby on the way; the lobby then turns the customer away.
        if (lobby.IsLobbyFull())
        {
            pool.ReturnToPool(customer);
        }
        else
        {
            lobby.PutCustomerInLobby(customer);
        }
    }

    private void BusArrived()
    {
        var customers = new List<Customer>();
        int busSize = BalanceMath.CalculateLobbyCapacity(locationSettings, GameManager.Instance.progress.locationProgressList[locationSettings.locationNumber].lobbyCapacityLevel);
        for (int i = 0; i < busSize; i++)
        {
            customers.Add(TakeFromPool(false));
        }
        lobby.PutCustomersFromBus(customers);
    }

    /// <summary>
    /// The agent is fetched even when it stays off, since a customer reads it on boost events.
    /// </summary>
    private Customer TakeFromPool(bool walking)
    {
        Customer customer = pool.GetCustomer();
        customer.ActivateAgent(walking);
        return customer;
    }

    private void SetQueueLevels()
    {
        LocationData locationData = GameManager.Instance.progress.locationProgressList[locationSettings.locationNumber];
        capacity = BalanceMath.CalculateQueueCapacity(locationSettings, locationData.queueCapacityLevel);
        frequency = BalanceMath.CalculateCustomerFrequency(locationSettings, locationData.customerFrequencyLevel);
    }

    private Vector3 PlaceInLine(int index)
    {
        return firstPlace.position + placeSpacing * index;
    }
}
