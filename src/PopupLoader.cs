/*
 * Creates a persistent "~PopupLoader" GameObject the first time Instance is read. Awake keeps it
 * alive across scene loads.
 */
using UnityEngine;

public class PopupLoader : MonoBehaviour
{
	private static PopupLoader _instance;
	public static PopupLoader Instance
	{
		get
		{
			if (_instance == null)
			{
				var go = new GameObject("~PopupLoader");
				_instance = go.AddComponent<PopupLoader>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
