/*
 * Coroutine that fades an exposed AudioMixer parameter from its current level to a target over a
 * set time, then reports completion through a callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public static class FadeMixerGroup
{
    public static IEnumerator StartFade(AudioMixer audioMixer, string exposedParam, float duration, float targetVolume, Action<bool> callback)
    {
        float currentTime = 0;
        float currentVol;
        audioMixer.GetFloat(exposedParam, out currentVol);
        // The mixer holds decibels; 10^(dB/20) turns them into linear gain so the fade is
        // interpolated in linear terms, e.g. -20 dB gives 0.1.
        currentVol = Mathf.Pow(10, currentVol / 20);
        // The floor keeps Log10 finite; 0.0001 converts back to -80 dB.
        float targetValue = Mathf.Clamp(targetVolume, 0.0001f, 1);

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            // The ratio can pass 1 on the last frame, but Lerp clamps it, so the final value is
            // exactly the target.
            float newVol = Mathf.Lerp(currentVol, targetValue, currentTime / duration);
            audioMixer.SetFloat(exposedParam, Mathf.Log10(newVol) * 20);
            yield return null;
        }
        // If duration is zero or less the loop never runs, and the callback fires at once without
        // changing the parameter.
        callback(true);
        yield break;
    }
}
