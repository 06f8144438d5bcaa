using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: the first use finds the object in the scene or creates it, and keeps it
/// across scene loads. A destroyed instance is made again on the next use. It logs nothing, since
/// Debug itself is one of these.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T mInstance;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = (T)FindObjectOfType(typeof(T));
                if (mInstance == null)
                {
                    GameObject singleton = new GameObject("(singleton) " + typeof(T));
                    mInstance = singleton.AddComponent<T>();
                    DontDestroyOnLoad(singleton);
                }
            }
            return mInstance;
        }
    }
}
