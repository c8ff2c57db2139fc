using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

// UI 애니메이션은 UIMecanimEffect 로 처리한다
public class CommonToastMsg : UIMecanimEffect
{
    public TMP_Text msgLabel;
    public UISprite bgImg;

    /// <summary>
    /// Toasts currently shown; the slots they occupy set where the next one appears.
    /// </summary>
    private static List<CommonToastMsg> _msgs = new List<CommonToastMsg>();
    private static float defaultPrintY = 440;
    private static float spaceY = -144;

    public static void Show(ToastMsgType type, string descText)
    {
        var go = UILoader.SpawnByPath("Prefabs/UI/ToolTips/CommonToastMsg");
        if (go == null)
        {
            return;
        }

        go.SetParent(PopupLayer.Instance.transform);
        // Each new toast takes the highest free slot, 144 units apart: with the first two slots
        // taken it goes at 440 - 288 = 152.
        go.localPosition = new Vector3(0, CommonMethods.GetFreeSlotY(_msgs, defaultPrintY, spaceY), 0);
        go.localScale = Vector3.one;

        var script = go.GetComponent<CommonToastMsg>();
        _msgs.Add(script);

        script.SetContents(type, descText);
    }

    private void SetContents(ToastMsgType type, string descText)
    {
        msgLabel.text = descText;
        if (type == ToastMsgType.Default)
        {
            SoundManager.Instance.PlaySoundByName("sfx_toast_default", 0f);
        }
    }
    
    public override void OnFinished()
    {
        gameObject.SetActive(false);
        // Removing frees a slot, but remaining toasts keep their positions; a later toast can
        // take the freed slot.
        _msgs.Remove(this);
        UILoader.Despawn(transform);
    }
}
