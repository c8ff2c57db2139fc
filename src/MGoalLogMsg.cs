using System.Collections.Generic;
using UnityEngine;

public class MGoalLogMsg : UIMecanimEffect
{
    [SerializeField]
    UILabel _msgType;

    [SerializeField]
    UILabel _msgLabel;

    /// <summary>
    /// Live messages in spawn order; the slots they occupy set where the next one appears.
    /// </summary>
    static List<MGoalLogMsg> _msgs = new List<MGoalLogMsg>();
    private static float defaultPrintX = -1280f;
    private static float defaultPrintY = 400f;
    private static float spaceY = -100f;

    public static void Show(MGoalLogMsgType msgType, string refMonGoal)
    {
        Transform t = UILoader.SpawnByPath("Prefabs/UI/InGame/MGoalLogMsg");
        if(t == null)
        {
            return;
        }

        t.SetParent(PopupLayer.Instance.transform);
        // Each new message takes the highest free slot, 100 apart: with the first two slots taken
        // it goes at y 200.
        t.localPosition = new Vector3(defaultPrintX, CommonMethods.GetFreeSlotY(_msgs, defaultPrintY, spaceY),0f);
        t.localScale = Vector3.one;

        MGoalLogMsg tdi = t.GetComponent<MGoalLogMsg>();
        _msgs.Add(tdi);

        tdi.SetContents(msgType, refMonGoal);
    }

    private void SetContents(MGoalLogMsgType msgType, string refMonGoal)
    {
        string textStr = "";
        string sfxStr = "";

        switch (msgType)
        {
            // Only success messages play a sound; failure messages are silent.
            case MGoalLogMsgType.SUCCESS:
                textStr = Localization.Get("STRSYS_UI_MGOAL_LOG_SUCCESS");
                sfxStr = "sfx_weeklyresult_quest_success";
                break;
            case MGoalLogMsgType.FAILED:
                textStr = Localization.Get("STRSYS_UI_MGOAL_LOG_FAILED");
                break;
            case MGoalLogMsgType.SUCCESS_SOON:
                textStr = Localization.Get("STRSYS_UI_MGOAL_LOG_SUCCESS_SOON");
                sfxStr = "sfx_weeklyresult_quest_success";
                break;
            case MGoalLogMsgType.FAIL_SOON:
                textStr = Localization.Get("STRSYS_UI_MGOAL_LOG_FAIL_SOON");
                break;

        }

        _msgType.text = textStr;
        _msgLabel.text = refMonGoal + "!";

        if(sfxStr != "")
        {
            SoundManager.Instance.PlaySoundByName(sfxStr);
        }


    }

    public override void OnFinished()
    {
        gameObject.SetActive(false);
        // Removal frees a slot, but messages still open keep their positions; a later message can
        // take the freed slot.
        _msgs.Remove(this);
        UILoader.Despawn(transform);
    }
}
