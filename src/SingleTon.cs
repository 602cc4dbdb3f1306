using UnityEngine;

/// <summary>
/// Base of the game's managers. Instance returns the live instance, else the one in the scene, else
/// a new GameObject carrying T. A destroyed instance reads as null and is looked up again, so the
/// managers of a newly loaded scene are found. DoNotDestroyOnLoad (per T) keeps the instance across
/// scene loads; it is applied when set and whenever the instance is found or made.
/// </summary>
public class SingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    private static bool _doNotDestroyOnLoad;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                // Also finds the instance whose own Awake is running.
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                KeepIfMarked();
            }
            return _instance;
        }
    }

    public static bool DoNotDestroyOnLoad
    {
        get { return _doNotDestroyOnLoad; }
        set
        {
            _doNotDestroyOnLoad = value;
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
            }
            KeepIfMarked();
        }
    }

    private static void KeepIfMarked()
    {
        if (_doNotDestroyOnLoad && _instance != null)
        {
            DontDestroyOnLoad(_instance.gameObject);
        }
    }

    public virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
