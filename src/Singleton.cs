using UnityEngine;

/// <summary>
/// A behaviour of which the scene holds one. Instance is taken from Awake, or looked up in the
/// scene on first use, so subclasses that skip base.Awake still resolve; it is null, after a
/// warning, when the scene has none.
/// </summary>
public abstract class Singleton<T> : ExtendedMonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }

            _instance = (T)FindObjectOfType(typeof(T));

            if (_instance == null)
            {
                Tools.GoTrianLog.LogWarning("An Instance of " + typeof(T) + " is needed in the scene, but there is none.");
            }

            return _instance;
        }
    }

    public static T instance
    {
        get { return Instance; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (_instance == null)
        {
            _instance = this as T;
        }
    }
}
