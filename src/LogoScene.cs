/*
 * Plays the intro logo animation once. A white overlay then fades up to 0.8 alpha in 0.5 s, the
 * logo is swapped for the publisher logo, and the overlay fades back out in 0.4 s. OnFinish fades
 * the overlay from zero to 0.8 in 0.4 s, then loads the title view.
 */
using UnityEngine;

public class LogoScene : MonoBehaviour
{
    public Camera mainCamera;
    public Spine.Unity.SkeletonAnimation _logoAnimation;

    [SerializeField]
    SpriteRenderer _publisherLogo;

    [SerializeField]
    SpriteRenderer _whiteTransition;

    void Awake()
    {
        mainCamera.backgroundColor = Color.white;
    }

    void Start()
    {
        _logoAnimation.state.SetAnimation(0, "idle", loop: false).Complete += (e) =>
        {
            PlayPublisherLogo();
        };
    }

    void PlayPublisherLogo()
    {
        _whiteTransition.gameObject.SetActive(true);
        LeanTween.alpha(_whiteTransition.gameObject, 0.8f, 0.50f).setOnComplete(() =>
        {
            _logoAnimation.gameObject.SetActive(false);
            _publisherLogo.gameObject.SetActive(true);
            LeanTween.alpha(_whiteTransition.gameObject, 0.0f, 0.40f);
        });
    }

    public void OnFinish()
    {
        _whiteTransition.color = new Color(1f, 1f, 1f, 0f);

        LeanTween.alpha(_whiteTransition.gameObject, 0.8f, 0.40f).setOnComplete(() =>
        {
            ViewLoader.Instance.LoadView(ViewType.TitleView);
        });
    }
}
