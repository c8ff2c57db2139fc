using System.Collections.Generic;
using UnityEngine;

public abstract partial class GameTest
{
    /// <summary>Prefab content of the story dialogue popup: the panel its dialogue container fades on, and the choice
    /// button its player's answers are made from.</summary>
    protected static void DressDialoguePopup()
    {
        var popup = Resources.Load<DialoguePortraitPopup>("Prefabs/UI/Popups/DialoguePortraitPopup");
        if (popup.dialogueContainer.GetComponent<UIPanel>() == null) popup.dialogueContainer.AddComponent<UIPanel>();
        Carry<DialogueChoiceButton>(popup.playerChoicePrefab);
    }

    /// <summary>Reads the open story dialogue as the player does (Submit on each line) to its end, or for the given
    /// number of lines; returns the lines the dialogue popup showed, in order.</summary>
    protected static List<string> ReadDialogue(int lines = 20)
    {
        var popup = DialoguePortraitPopup.Instance;
        var shown = new List<string>();
        RunUntil(() => DialogueManager.isActive, "the dialogue did not begin", 120);
        while (DialogueManager.isActive && shown.Count < lines)
        {
            EngineLoop.Run(30);
            shown.Add(popup.NPC_Text.text.Replace("[FFFFFF]", ""));
            Press("Submit");
        }
        if (shown.Count < lines) RunUntil(() => popup.isEnd, "the dialogue popup did not close", 120);
        else EngineLoop.Run(30);
        return shown;
    }
}
