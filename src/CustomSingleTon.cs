/*
 * Base class for a persistent scene singleton. Instance returns the cached component, or looks for
 * an existing T in the scene, or creates a GameObject with T attached. Awake makes the first
 * instance persist across scene loads and destroys the GameObject of any later duplicate.
 */
using UnityEngine;

public class CustomSingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindAnyObjectByType(typeof(T));
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
                }
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this) Destroy(gameObject);
    }
}
