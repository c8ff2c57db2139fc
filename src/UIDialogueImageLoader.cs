using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a dialogue image (background, event CG, gallery picture) from Resources and fades it in
/// and out. The object is active exactly while an image is shown.
/// </summary>
public class UIDialogueImageLoader : MonoBehaviour
{
    [SerializeField] private UI2DSprite _image;
    [SerializeField] private UILabel _labelComment;
    [SerializeField] private string _resourcePath = "Images/DialogueImages/";

    private bool _isAnimating;

    /// <summary>
    /// True while a fade runs.
    /// </summary>
    public bool IsAnimating => _isAnimating;

    /// <summary>
    /// Shows the image at once.
    /// </summary>
    public void SetSprite(string spriteName)
    {
        SetSprite(spriteName, 0f, null);
    }

    public void SetSprite(string spriteName, float fadeTime, Action callbackShown)
    {
        _image.sprite2D = Resources.Load<Sprite>(_resourcePath + spriteName);
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(Fade(0f, 1f, fadeTime, callbackShown));
    }

    public void SetSpriteAndComment(string spriteName, string comment, float fadeTime, Action callbackShown)
    {
        _labelComment.text = comment;
        SetSprite(spriteName, fadeTime, callbackShown);
    }

    public void FadeOutAndHide(float fadeTime, Action callbackHidden)
    {
        // Nothing is shown, so there is nothing to fade.
        if (!gameObject.activeInHierarchy)
        {
            callbackHidden?.Invoke();
            return;
        }

        StopAllCoroutines();
        StartCoroutine(Fade(_image.alpha, 0f, fadeTime, () =>
        {
            gameObject.SetActive(false);
            callbackHidden?.Invoke();
        }));
    }

    public void Hide()
    {
        StopAllCoroutines();
        _isAnimating = false;
        gameObject.SetActive(false);
    }

    private IEnumerator Fade(float from, float to, float fadeTime, Action callbackDone)
    {
        _isAnimating = true;
        for (float time = 0f; time < fadeTime; time += Time.deltaTime)
        {
            _image.alpha = Mathf.Lerp(from, to, time / fadeTime);
            yield return null;
        }
        _image.alpha = to;
        _isAnimating = false;
        callbackDone?.Invoke();
    }
}
