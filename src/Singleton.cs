using UnityEngine;

/// <summary>
/// A manager that lives once across scene loads, as GameManager does: the first one becomes
/// Instance and is kept, and a later copy destroys itself.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Instance { get; private set; }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = (T)this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
