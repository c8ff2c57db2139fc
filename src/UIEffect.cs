using System.Collections;
using UnityEngine;

public class UIEffect : MonoBehaviour
{
	private Vector3 _originPos;
	/// <summary>
	/// Shakes past their delay and still running; they all shake around one origin.
	/// </summary>
	private int _shakingCount;

	public void ShakeUI(float _amount = 1f, float _duration = 0.2f, float _delay = 0f)
	{
		StartCoroutine(Shake(_amount, _duration, _delay));
	}

	private IEnumerator Shake(float _amount, float _duration, float _delay)
	{
		yield return new WaitForSeconds(_delay);
		// The origin is captured after the delay by the first of overlapping shakes, so the object
		// returns to where it stood when that shake began, not to a shaken position.
		if (_shakingCount++ == 0)
			_originPos = base.transform.localPosition;
		float timer = 0f;
		while (timer <= _duration)
		{
			// The offset is applied in x and y only, with a length of at most _amount.
			base.transform.localPosition = (Vector3)Random.insideUnitCircle * _amount + _originPos;
			timer += Time.deltaTime;
			yield return null;
		}
		if (--_shakingCount == 0)
			base.transform.localPosition = _originPos;
	}

	private void OnDisable()
	{
		// Disabling stops the running shakes, so none of them stays counted.
		_shakingCount = 0;
	}
}
