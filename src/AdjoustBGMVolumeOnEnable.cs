/*
 * Halves the background music volume while this object is enabled, and resumes the music when it
 * is disabled.
 */
using UnityEngine;

public class AdjoustBGMVolumeOnEnable : MonoBehaviour
{
	private void OnEnable()
	{
		SoundManager.Instance.SetBGMVolumeHalf();
	}

	private void OnDisable()
	{
		SoundManager.Instance.ResumeBGM();
	}
}
