/*
 * Toggles whether this object's camera draws the UI layer by flipping that layer's culling-mask
 * bit on each input callback.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class UICameraControl : MonoBehaviour
{
	private Camera _camera;
	/// <summary>
	/// True after the UI layer was removed; it starts false, so the first toggle hides UI.
	/// </summary>
	private bool _isOff = false;
	
	void Awake()
	{
		_camera = GetComponent<Camera>();
	}

	void OnDestroy()
	{
	}

	private void AddLayerOnCullingMask(string layerName)
	{
		_camera.cullingMask |= 1 << LayerMask.NameToLayer(layerName);
		_isOff = false;
	}
	
	private void RemoveLayerOnCullingMask(string layerName)
	{
		_camera.cullingMask &= ~(1 << LayerMask.NameToLayer(layerName));
		_isOff = true;
	}

	private void OnDevCullingUI(InputAction.CallbackContext context)
	{
		if(_isOff)
		{
			AddLayerOnCullingMask("UI");
		}
		else
		{
			RemoveLayerOnCullingMask("UI");
		}
	}
}
