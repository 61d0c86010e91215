/*
 * Keeps reusable customers, coins and splashes as inactive children of this object. Start
 * pre-creates ten of each, with a random prefab for each customer. Each Get method takes the
 * oldest pooled item and activates it, or instantiates a new one when its list is empty; each
 * Return method deactivates the item and appends it. Customers get a back-reference so they can
 * return themselves after their ride.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomersObjectPool : MonoBehaviour
{
    [SerializeField] private List<GameObject> customerPrefabs;
    [SerializeField] private GameObject coinPrefab;
    [SerializeField] private GameObject splashesPrefab;

    /// <summary>
    /// The lists hold only available items; a taken item is out of its list until it is returned.
    /// </summary>
    List<Customer> customerPool;
    List<GameObject> coinPool;
    List<GameObject> splashesPool;

    void Start()
    {
        customerPool = new List<Customer>();
        coinPool = new List<GameObject>();
        splashesPool = new List<GameObject>();
        for (int i = 0; i < 10; i++)
        {
            GameObject customerGO = Instantiate(customerPrefabs[Random.Range(0, customerPrefabs.Count)], transform);
            Customer customer = customerGO.GetComponent<Customer>();
            // The pool reference is assigned once, at creation, and stays with the customer across
            // reuses.
            customer.AssignPool(this);

            customerPool.Add(customer);
            customerGO.gameObject.SetActive(false);
          
            GameObject coin = GameObject.Instantiate(coinPrefab, transform);
            coinPool.Add(coin);
            coin.gameObject.SetActive(false);

            GameObject splash = GameObject.Instantiate(splashesPrefab, transform);
            splashesPool.Add(splash);
            splash.gameObject.SetActive(false);
        
        }
    }

    public Customer GetCustomer()
    {
        Customer customer;
        if (customerPool.Count > 0)
        {
            // Taking index 0 and appending on return makes each list first-in first-out, so items
            // are reused in rotation.
            customer = customerPool[0];
            customerPool.RemoveAt(0);
            customer.gameObject.SetActive(true);
        }
        else
        {
            // When the list is empty, a new customer is created; the pool tracks it only after
            // ReturnToPool adds it.
            GameObject customerGO = Instantiate(customerPrefabs[Random.Range(0, customerPrefabs.Count)], transform);
            customer = customerGO.GetComponent<Customer>();
            customer.AssignPool(this);
        }

        return customer;
    }

    public void ReturnToPool(Customer c)
    {
        c.gameObject.SetActive(false);
        customerPool.Add(c);
    }
    
    public GameObject GetCoin()
    {
        GameObject coin;
        if (coinPool.Count > 0)
        {
            coin = coinPool[0];
            coinPool.RemoveAt(0);
            coin.SetActive(true);
        }
        else
        {
            coin = GameObject.Instantiate(coinPrefab, transform);
        }
        return coin;
    }

    public void ReturnCoinToPool(GameObject c)
    {
        c.SetActive(false);
        coinPool.Add(c);
    }

    public GameObject GetSplash()
    {
        GameObject splash;
        if (splashesPool.Count > 0)
        {
            splash = splashesPool[0];
            splashesPool.RemoveAt(0);
            splash.SetActive(true);
        }
        else
        {
            splash = GameObject.Instantiate(splashesPrefab, transform);
        }
        return splash;
    }

    public void ReturnSplashToPool(GameObject s)
    {
        s.SetActive(false);
        splashesPool.Add(s);
    }
}
