/*
 * Pops up a quest-complete message. Show spawns the prefab under the popup layer, places it in a
 * free vertical slot, registers it in the static _msgs list and sets the label to the quest title
 * plus "!". OnFinished hides, unregisters and despawns it, so a message holds its slot until it
 * finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageQuestSuccessMsg : UIMecanimEffect
{
    [SerializeField]
    private UILabel msgLabel;

    private static List<StageQuestSuccessMsg> _msgs = new List<StageQuestSuccessMsg>();

    /// <summary>
    /// Passed to the slot search as the first slot's y and the per-slot step.
    /// </summary>
    private static readonly float defaultPrintY = 480.0f;
    private static readonly float spaceY = -160.0f;

    public static void Show(Quest quest)
    {
        Transform spawn = UILoader.SpawnByPath("Prefabs/UI/InGame/StageQuestSuccessMsg");

        if (spawn == null)
            return;

        spawn.SetParent(PopupLayer.Instance.transform);
        // Each new message takes the highest free slot, so it never sits on one still showing.
        spawn.localPosition = new Vector3(0.0f, CommonMethods.GetFreeSlotY(_msgs, defaultPrintY, spaceY), 0.0f);
        spawn.localScale = Vector3.one;

        StageQuestSuccessMsg msg = spawn.GetComponent<StageQuestSuccessMsg>();
        _msgs.Add(msg);

        msg.SetContents(quest);
    }

    private void SetContents(Quest quest)
    {
        this.msgLabel.text = quest.L10N_Title + "!";
    }

    public override void OnFinished()
    {
        this.gameObject.SetActive(false);
        _msgs.Remove(this);
        UILoader.Despawn(this.transform);
    }
}
