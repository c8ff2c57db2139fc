/*
 * Fills a fixed list of video slots from the table rows not flagged unused, unlocking a slot only
 * while its index is below the player's current theme number. Clicking an unlocked slot looks the
 * video up by uid and loads its view in the current scene with a callback that reopens the
 * collection popup. It then closes the popup and stops the background music.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICollectionVideo : TabMenuBase
{
    [SerializeField] List<UICollectionGalleryItem> _listVideoItems;
    [SerializeField] UIDialogueImageLoader _eventCG;

    [SerializeField] GameObject _descriptionPanel;

    public bool IsVideoPlaying => _eventCG.gameObject.activeSelf;

    public void Init()
    {
    }

    public void ShowTab()
    {
        InitListItems();
        this.gameObject.SetActive(true);
    }

    public override void HideTab()
    {
        this.gameObject.SetActive(false);
    }

    private void InitListItems() {
        var targetItems = TableDataManager.Instance.ColVideoDatas.FindAll(x=>x.isNotUse == false);
        Debug.Log("video count : " +  targetItems.Count);
        for (int i=0; i<_listVideoItems.Count; ++i) {
            bool isExist = false;
            if (i >= targetItems.Count) {
                isExist = false;
            }
            else {
                // Example: with CurThemeNum 2, slots 0 and 1 unlock and slot 2 onward stay
                // disabled even when table rows exist for them.
                isExist = RecordDataManager.Instance.CurThemeNum > i;
            }

            if (isExist) {
                CollectionVideoData curItem = targetItems[i];
                _listVideoItems[i].SetItem(curItem.uid, curItem.imgThumbnail, (int x) => {
                    Debug.Log(string.Format("{0} video를 실행", x));
                    PlayVideo(x);
                });
            }
            else {
                // Locked or surplus slots get a zero uid, an empty thumbnail and no callback
                // before being disabled.
                _listVideoItems[i].SetItem(0, "", null);
                _listVideoItems[i].SetDisabled();
            }
        }
    }

    private void PlayVideo(int refUID) {
        var curItem = TableDataManager.Instance.FindCVData(refUID);

        System.Action actionForQuitCG = () => {
            InnAtticManager.Instance.OpenCollectionPopup();
        };

        ViewLoader.Instance.LoadViewOnSameScene(curItem.viewType, actionForQuitCG);

        UICollectionPopup.Instance.Close(null);

        SoundManager.Instance.StopBGM();
    }
}
