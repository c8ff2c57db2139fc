
/*
 * Declares a Unity component with a static Instance property backed by a private static field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class TimelineManager : MonoBehaviour
{
    static TimelineManager _instance;
    public static TimelineManager Instance
    {
        get
        {
            _instance = null;
            return _instance;
        }
    }
}
