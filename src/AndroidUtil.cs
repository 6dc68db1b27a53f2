/*
 * Singleton that forwards version queries and update requests to a static Java helper class. Start
 * creates the Java class. Each call also creates it on demand, because Unity runs Start only
 * before the first frame update, and a call can arrive right after Instance adds the component.
 */
using UnityEngine;

public class AndroidUtil : MonoBehaviour
{
    private static AndroidJavaClass _javaClass = null;

    private static AndroidUtil _instance;
    public static AndroidUtil Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AndroidUtil");
                _instance = go.AddComponent<AndroidUtil>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    void Start()
    {
        _javaClass = new AndroidJavaClass("com.renraria.androidjni.AndroidUtil");
    }

    void OnDestroy()
    {
        Destroy(gameObject);
    }

    public int GetVersionCode()
    {
        if (_javaClass == null)
        {
            _javaClass = new AndroidJavaClass("com.renraria.androidjni.AndroidUtil");
        }
        return _javaClass.CallStatic<int>("VersionCode");
    }

    public void UpdateVersion(string url)
    {
        if (_javaClass == null)
        {
            _javaClass = new AndroidJavaClass("com.renraria.androidjni.AndroidUtil");
        }
        // The url is handed to Java unchanged.
        _javaClass.CallStatic("UpdateVersion", url);
    }
}
