/*
 * Lazily creates a singleton popup that holds one facility tile list for the mountain camp and one
 * for the seaside camp, and routes each visitor to the list for the visitor's camp.
 * InstantiateTileList builds both lists while the popup is inactive. ShowUsingFacilPopup makes it
 * visible and stores a close callback. Close hides the tiles, fades the panel out, then
 * deactivates the popup and runs the stored callback before the one passed in.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
 
public class UsingFacilPopup : FunctionPopupBase
{
    private static UsingFacilPopup _instance;

    public static UsingFacilPopup Instance {
        get {
            if (_instance == null) {
                _instance = CreateWindow<UsingFacilPopup>("Prefabs/UI/Popups/UsingFacilPopup");
            }
            return _instance;
        }
    }

    [SerializeField] private UIUsingFacilByCamp _tileListInMou;
    [SerializeField] private UIUsingFacilByCamp _tileListInSea;
    [SerializeField] private UIPanel _popupPanel;

    Action _callbackClose;
    bool _isClosing = false;

    void Awake() {
    }

    public void InstantiateTileList()
    {
        this.gameObject.SetActive(false);

        _tileListInMou.Init(CampType.MOUNTAIN);
        _tileListInSea.Init(CampType.SEASIDE);
    }

    public void ShowUsingFacilPopup(Action callback = null)
    {
        _tileListInMou.Show();
        _tileListInSea.Show();

        this.gameObject.SetActive(true);
        // Restores full alpha, because Close leaves the panel faded to 0.
        _popupPanel.alpha = 1;
        
        _isClosing = false;

        _callbackClose = callback;
    }

    public void AddFacilVisitor(CharacterInStage character, UsingInfoAtFacil facilInfo)
    {
        // Any camp other than MOUNTAIN goes to the seaside list.
        if (character.Camp == CampType.MOUNTAIN) {
            _tileListInMou.AddFacilVisitor(character, facilInfo);
        }
        else {
            _tileListInSea.AddFacilVisitor(character, facilInfo);
        }
    }

    public override void Close(Action callback = null)
    {
        // Ignores repeated Close calls during the fade; ShowUsingFacilPopup clears the flag again.
        if (_isClosing) {
            return;
        }

        _isClosing = true;
        _tileListInMou.Hide();
        _tileListInSea.Hide();

        // Fades the panel alpha to 0 over 0.1 seconds with no delay; the tiles are hidden right
        // away, before the fade finishes.
        TweenAlpha.Begin(_popupPanel.gameObject, 0.1f, 0, 0).SetOnFinished(
            delegate() {
                this.gameObject.SetActive(false);
                _callbackClose?.Invoke();
                callback?.Invoke();
            });
    }
}
