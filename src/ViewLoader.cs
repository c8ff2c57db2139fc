/*
 * Lazily created loader, kept across scenes, that switches UI views behind a fading panel. It
 * keeps a stack of view types for back navigation and a table of view instances cached by type.
 * LoadView, LoadViewOnSameScene and LoadPrevView quit the current view and fade the panel in. Load
 * then hides cached views, switches scene when needed, instantiates the view prefab on first use
 * and calls FinishLoading. FinishLoading loads and shows the view while the panel fades out, and
 * calls Enter and any pending preview callback only after the fade.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ViewLoader : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Image _loaderPanel;

    [SerializeField]
    private Image _loaderUI;

    [SerializeField]
    private TextMeshProUGUI _labelTip;

    /// <summary>
    /// The top is the current view; LoadPrevView pops it to go back.
    /// </summary>
    private Stack<ViewType> _viewStack = new Stack<ViewType>();

    /// <summary>
    /// Keyed by the int value of ViewType; CleanUpNeedlessView drops entries whose view object was
    /// destroyed.
    /// </summary>
    private Dictionary<int, ViewBase> _viewTable = new Dictionary<int, ViewBase>();

    #endregion Fields

    #region Properties

    private static ViewLoader _instance;
    public static ViewLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                var loaderObject = Instantiate(Resources.Load("Prefabs/UI/Common/ViewLoader")) as GameObject;
                loaderObject.name = "~ViewLoader";
                _instance = loaderObject.GetComponent<ViewLoader>();
            }

            return _instance;
        }
    }

    public ViewType CurrentViewType
    {
        get
        {
            if (_viewStack.Count == 0)
            {
                return ViewType.None;
            }
            else
            {
                return _viewStack.Peek();
            }
        }
    }

    public ViewBase CurrentViewBase
    {
        get
        {
            if (_viewStack.Count == 0)
            {
                // Reading this with an empty stack also hides the loader panel.
                _loaderPanel.gameObject.SetActive(false);
                return null;
            }
            if (_viewTable.TryGetValue((int)CurrentViewType, out ViewBase viewBase))
            {
                return viewBase;
            }
            else
            {
                return null;
            }
        }
    }
    #endregion Properties

    #region Private Properties

    private bool _isLoadingScene;
    private ViewType _prevView;

    #endregion Private Properties

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void LoadView(ViewType viewType, int paramKeyInt = -1)
    {
        _prevView = CurrentViewType;

        QuitCurrentView();

        _loaderPanel.gameObject.SetActive(true);
        _loaderUI.gameObject.SetActive(true);

        // The push happens only after the fade-in, so CurrentViewType still reports the old view
        // during the fade.
        var actionCallback = new System.Action(() =>
        {
            _viewStack.Push(viewType);
            StartCoroutine(Load(_viewStack.Peek(), paramKeyInt));
        });
        StartCoroutine(Fade(true, actionCallback));

        // Clears any stored preview callback, so a later LoadView drops the callback set by
        // LoadViewOnSameScene.
        _isLoadingPreview = false;
        _callbackPreview = null;
    }

    public void LoadViewOnSameScene(ViewType viewType, System.Action actionPreview = null)
    {
        _prevView = CurrentViewType;

        QuitCurrentView();

        _loaderPanel.gameObject.SetActive(true);
        _loaderUI.gameObject.SetActive(true);
        var actionCallback = new System.Action(() =>
        {
            _viewStack.Push(viewType);
            StartCoroutine(Load(_viewStack.Peek(), doNotSceneTransition: true));
        });
        StartCoroutine(Fade(true, actionCallback));

        _isLoadingPreview = false;
        // The callback is stored but not run on this load, because _isLoadingPreview is false; it
        // runs after the next LoadPrevView finishes, unless LoadView clears it first.
        _callbackPreview = actionPreview;
    }

    public void LoadPrevView()
    {
        _prevView = CurrentViewType;

        QuitCurrentView();

        // Removes the current view; if it was the only one, nothing is reloaded and no fade
        // starts.
        _viewStack.Pop();

        if (_viewStack.Count == 0)
        {
            return;
        }

        _loaderPanel.gameObject.SetActive(true);
        // Back navigation shows the panel with _loaderUI hidden.
        _loaderUI.gameObject.SetActive(false);
        var actionCallback = new System.Action(() =>
        {
            StartCoroutine(Load(_viewStack.Peek()));
        });
        StartCoroutine(Fade(true, actionCallback));

        _isLoadingPreview = true;
    }

    public void QuitCurrentView()
    {
        if (_viewTable.TryGetValue((int)CurrentViewType, out ViewBase viewBase))
        {
            viewBase.Quit();
        }
    }
    public IEnumerator Load(ViewType type, int paramKeyInt = -1, bool doNotSceneTransition = false)
    {
        BeginLoading();
        if (doNotSceneTransition == false)
        {
            string sceneName = ViewSceneTable.GetSceneName(type);
            // _isLoadingScene becomes true only on a real scene switch and false when the view has
            // no scene; otherwise it keeps its last value. Fade uses it to slow the fade-out.
            if (!string.IsNullOrEmpty(sceneName))
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != sceneName)
                {
                    var isCompleteSceneLoading = false;
                    _isLoadingScene = true;

                    var hasTip = SetTipText(_prevView, type);

                    SceneLoader.Instance.LoadScene(sceneName, null, new System.Action(() =>
                    {
                        isCompleteSceneLoading = true;
                    }));
                    SoundManager.Instance.StopBGM();

                    // Polls every 0.1 s until SceneLoader reports completion, then waits 0.2 s of
                    // real time, plus 1.2 s when a tip was set.
                    while (!isCompleteSceneLoading)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    yield return new WaitForSecondsRealtime(0.2f);

                    if (hasTip == true)
                    {
                        yield return new WaitForSecondsRealtime(1.2f);
                    }
                }
            }
            else
            {
                _isLoadingScene = false;
            }
        }
        // A cached view is reused and skips instantiation, including the extra waits for StageView
        // and InnAtticView.
        _viewTable.TryGetValue((int)type, out var view);
        if (view == null)
        {
            var request = Resources.LoadAsync($"Prefabs/UI/Views/{type}");
            GameObject prefab = request.asset as GameObject;

            // Each failure path ends the coroutine before FinishLoading, so no view is entered.
            if (prefab == null)
            {
                Debug.LogErrorFormat("Can't Load Prefab - {0}", type);
                yield break;
            }

            while (!request.isDone)
            {
                Debug.Log(type.ToString() + " is loading now... " + request.progress.ToString());
                yield return null;
            }

            var instance = Instantiate(prefab);

            if (instance == null)
            {
                Debug.LogErrorFormat("Can't Instantiate View - {0}", type);
                yield break;
            }

            view = instance.GetComponent<ViewBase>();
            if (view == null)
            {
                Debug.LogErrorFormat("Require View Component - {0}", type);
                yield break;
            }

            view.transform.SetParent(ViewLayer.Instance.transform);
            view.transform.localPosition = Vector3.zero;
            view.transform.localScale = Vector3.one;

            _viewTable[(int)type] = view;
            yield return new WaitForSeconds(0.1f);

            if (type == ViewType.StageView)
            {
                yield return new WaitForSecondsRealtime(1.2f);
            }

            if (type == ViewType.InnAtticView)
            {
                yield return new WaitForSecondsRealtime(0.5f);
            }
        }

        CleanUpNeedlessView();

        FinishLoading(view, paramKeyInt);
    }

    private void BeginLoading()
    {
        // Deactivates the cached views but stops at the first destroyed entry; CleanUpNeedlessView
        // removes such entries later in Load.
        var viewList = _viewTable.Values;
        foreach (var v in viewList)
        {
            if (v == null)
            {
                return;
            }
            v.gameObject.SetActive(false);
        }
    }
    private void FinishLoading(ViewBase view, int paramKeyInt)
    {
        // Fade is started first but yields a frame before changing alpha, so view.Load and
        // activation run before the panel starts clearing. Enter waits until the fade-out has
        // finished and HideAllUI has run.
        var actionCallback = new System.Action(() =>
        {
            view.Enter();
            if (_isLoadingPreview)
            {
                _callbackPreview?.Invoke();
                _callbackPreview = null;
            }
        });
        StartCoroutine(Fade(false, actionCallback));

        view.Load(paramKeyInt);

        view.gameObject.SetActive(true);
    }

    public IEnumerator Fade(bool isFadeIn, System.Action actionCallback = null)
    {
        var timer = 0.0f;
        // Fade-in always uses speed 4, about a quarter second. Fade-out uses 2, about half a
        // second, after a scene switch, and 4 otherwise. Lerp clamps the alpha at its end value,
        // and a 0.1 s pause comes before the callback.
        var speed = isFadeIn ? 4.0f : _isLoadingScene ? 2.0f : 4.0f;
        var alpha = 0.0f;
        while (timer <= 1.0f)
        {
            yield return null;
            timer += Time.deltaTime * speed;
            alpha = Mathf.Lerp(isFadeIn ? 0 : 1, isFadeIn ? 1 : 0, timer);
            _loaderPanel.color = new Color(_loaderPanel.color.r, _loaderPanel.color.g, _loaderPanel.color.b, alpha);
            _labelTip.color = new Color(_labelTip.color.r, _labelTip.color.g, _labelTip.color.b, alpha);
            _loaderUI.color = new Color(_loaderUI.color.r, _loaderUI.color.g, _loaderUI.color.b, alpha);
        }
        yield return new WaitForSeconds(0.1f);

        if (!isFadeIn)
        {
            HideAllUI();
        }

        actionCallback?.Invoke();
    }

    bool SetTipText(ViewType departure, ViewType destination)
    {
        _labelTip.gameObject.SetActive(true);
        Tip tip = TipManager.GetTip(departure, destination);

        // No tip is shown on the first load (departure None) or when no tip exists for the pair;
        // the label stays active with empty text.
        if (departure == ViewType.None || tip == null)
        {
            _labelTip.text = "";
            return false;
        }

        var idx = Random.Range(0, tip.tipTexts.Length);
        _labelTip.text = Localization.Get(tip.tipTexts[idx], true).ReplaceToRichText();

        // The tips are cleared once one has been shown.
        TipManager.ClearTips();
        return true;
    }

    void HideAllUI()
    {
        _loaderPanel.gameObject.SetActive(false);
        _labelTip.gameObject.SetActive(false);
    }

    void CleanUpNeedlessView()
    {
        // Unity compares destroyed objects equal to null, so this drops views destroyed elsewhere.
        var removePairs = _viewTable.Where(v => v.Value == null).ToList();

        for (int i = 0; i < removePairs.Count; i++)
        {
            _viewTable.Remove(removePairs[i].Key);
        }
    }

    #region For Preveiw View
    private bool _isLoadingPreview;
    private System.Action _callbackPreview;
    public ViewType PrevViewType
    {
        get
        {
            // ToArray lists the stack from the top down, so index 1 is the view under the current
            // one. With fewer than two entries, the current one is returned.
            if (_viewStack.Count < 2)
            {
                Debug.Log($"ViewStackCount({_viewStack.Count}) < 2");
                return _viewStack.Peek();
            }
            return _viewStack.ToArray()[1];
        }
    }
    #endregion For Preveiw View
}
