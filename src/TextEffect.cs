/*
 * Animates and formats numeric UI labels. It counts a label's text toward a target while scaling
 * it up and back, sets alpha by whether the value is zero, and adds plus signs.
 */
using System;
using System.Collections;

public static class TextEffect
{
    static float scaleTo = 1.5f;
    public static IEnumerator StartChangeValue(UILabel uiLabel, float duration, float targetNumber, bool addPlusSign = false, Action<bool> callback = null, float targetScale = 1.5f)
    {
        float currentTime = 0f;
        int from;
        // The label must hold a plain integer; text like "1,000" logs a message and ends the
        // effect.
        if (int.TryParse(uiLabel.text, out from) == false)
        {
            UnityEngine.Debug.Log("Input string was not in a correct format.");
            yield break;
        }

        if (from == targetNumber)
            yield break;
        
        TweenScale twS = TweenScale.Begin(uiLabel.gameObject, 0.1f, UnityEngine.Vector3.one * targetScale);
        
        float changedValue = from;
        // Each frame moves the value by elapsed time. Lerp clamps past the end, so the last frame
        // shows the target: 0 to 10 over 1 s shows 5 at 0.5 s.
        while (currentTime < duration)
        {
            currentTime += UnityEngine.Time.deltaTime;
            changedValue = UnityEngine.Mathf.Lerp(from, targetNumber, currentTime / duration);
            uiLabel.text = addPlusSign ? AddPlusSign(changedValue) : Math.Round(changedValue).ToString();
            yield return null;
        }
        // The callback fires before the shrink back to normal scale starts.
        callback?.Invoke(true);
        
        twS.from = uiLabel.transform.localScale;
        twS.to = UnityEngine.Vector3.one;
        twS.ResetToBeginning();
        twS.PlayForward();
    }

    public static void SetAlphaByValue(UILabel uiLabel, float targetNumber, bool addPlusSign, float minAlpha, float maxAlpha)
    {
        uiLabel.text = addPlusSign ? AddPlusSign(targetNumber) : targetNumber.ToString();

        if (targetNumber == 0)
        {
            uiLabel.alpha = minAlpha;
        }
        else
        {
            uiLabel.alpha = maxAlpha;
        }
    }

    public static string AddPlusSign(float number)
    {
        var result = "";
        var changedValue = number;
        // Zero and negatives get no plus: 0 gives "0", -3.4 gives "-3", and 2.6 gives "+3".
        if (changedValue <= 0)
        {
            result = Math.Round(changedValue).ToString();
        }
        else
        {
            result = "+" + Math.Round(changedValue).ToString();
        }

        return result;
    }
    public static void PlayScaleAnim(UILabel uiLabel)
    {
        var twS = TweenScale.Begin(uiLabel.gameObject, 0.1f, UnityEngine.Vector3.one * scaleTo);
        
        // Once the grow finishes, shrinks back from the reached scale to normal.
        twS.SetOnFinished(() =>
        {
            twS.from = uiLabel.transform.localScale;
            twS.to = UnityEngine.Vector3.one;
            twS.ResetToBeginning();
            twS.PlayForward();
        });
    }
}
