using UnityEngine;

/// <summary>
/// A scene object that others are parented under. Instance is the one in the scene; when the
/// scene has none, one is made.
/// </summary>
public abstract class LayerBase<T> : MonoBehaviour where T : LayerBase<T>
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = (T)this;
        }
    }
}
