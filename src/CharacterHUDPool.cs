/*
 * Keeps a queue of inactive CharacterHUD instances. Start fills it with ten, Spawn hands out a
 * queued one or builds a new one when the queue is empty, and DeSpawn puts one back. Spawn does
 * not activate a HUD and DeSpawn does not deactivate it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterHUDPool : MonoBehaviour
{
	private static CharacterHUDPool _instance;
	public static CharacterHUDPool Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<CharacterHUDPool>();
			}

			return _instance;
		}
	}

	private Queue<CharacterHUD> _waitQueue = new Queue<CharacterHUD>();

	void Start()
	{
		for (int i = 0; i < 10; i++)
		{
			_waitQueue.Enqueue(CreateHud());
		}
	}

	public CharacterHUD Spawn()
	{
		if (_waitQueue.Count <= 0)
		{
			return CreateHud();
		}
		else
		{
			return _waitQueue.Dequeue();
		}
	}
	public void DeSpawn(CharacterHUD hud)
	{
		_waitQueue.Enqueue(hud);
	}

	private CharacterHUD CreateHud()
	{
		var go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/InGame/Character/CharacterHUD"), Vector3.zero, Quaternion.identity, this.transform);

		// The HUD is created under this pool and then moved under FieldLayer.Instance, so
		// FieldLayer must exist when Start runs. Scale is reset to one after the reparent.
		go.transform.SetParent(FieldLayer.Instance.transform);
		go.transform.localScale = Vector3.one;
		go.SetActive(false);

		var hud = go.GetComponent<CharacterHUD>();
		if (hud == null)
			hud = go.AddComponent<CharacterHUD>();

		return hud;
	}
}
