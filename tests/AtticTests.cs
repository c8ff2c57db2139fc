using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The attic: the week's room loaded with a bubble over each object, and its dialogues played.</summary>
public class AtticTests : GameTest
{
    static InnAtticManager Attic => InnAtticManager.Instance;
    static UIAtticDialogue Dialogue => UIAtticDialogue.Instance;
    static string Bubble(AtticObject o) => GetField<UISprite>(o.speechBubbleUI, "_imgBubble").spriteName;
    static UIDiagCommentBalloon Balloon => GetField<UIDiagCommentBalloon>(Dialogue, "_diagCommentBalloon");
    static UILabel Line => GetField<UILabel>(Balloon, "_labelComment");

    /// <summary>
    /// The attic of a week-2 lobby, run until its room is shown with its bubbles. Scene content the placeholders lack,
    /// as laid out in the editor: the room prefab's two objects (the desk beside Sara at x 0, the bed at x 4) on a floor
    /// from x -5 to 3; the lobby scene's main camera and UI pool; the bubble prefab of the attic; the dialogue's EXCITED mark.
    /// </summary>
    static AtticRoomGroup EnterAttic()
    {
        LobbyOfWeek(2, r =>
        {
            var room = Resources.Load<AtticRoomGroup>("Prefabs/Attics/AtticLobby_s02");
            AtticObject desk = room.AtticObjects[0], bed = Object.Instantiate(desk, desk.transform.parent);
            SetField(desk, "_atticDiagName", "attic_desk");
            SetField(bed, "_atticDiagName", "attic_bed");
            bed.transform.position = new Vector3(4, 0, 0);
            SetField(room, "_atticObjects", new[] { desk, bed });
            SetField(room, "_playableRangeX", new Vector2(-5, 3));
            Object.DontDestroyOnLoad(new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" });
            Object.DontDestroyOnLoad(new GameObject("UIResourcePool", typeof(UIResourcePool)));
            SetField(GetField<InnAtticManager>(Resources.Load<InnLobbyView>("Prefabs/UI/Views/InnLobbyView"), "_atticManager"),
                "_uiRefInteractDiag", Resources.Load<UIAtticIndicator>("UIAtticIndicator").gameObject);
            SetField(GetField<UIDiagCommentExpression[]>(Resources.Load<UIAtticDialogue>("Prefabs/UI/Intermission/UIAtticDialogue"),
                "_diagCommentExpressions")[0], "_expressionType", AtticCommentType.EXCITED);
        });
        RunUntil(() => AtticRoomLoader.Instance.CurrentRoomGroup?.AtticObjects.All(o => Bubble(o) != "") == true,
            "the attic room was not shown with its bubbles", 600);
        return AtticRoomLoader.Instance.CurrentRoomGroup;
    }

    /// <summary>Reads the open attic dialogue as the player does: each line once typed, then the balloon's click.</summary>
    static List<string> ReadDialogue()
    {
        var lines = new List<string>();
        while (AtticDialogueManager.isActive && lines.Count < 10)
        {
            EngineLoop.Run(90);
            lines.Add(Line.gameObject.activeInHierarchy ? Line.text : "(mark)");
            Dialogue.Interact();
        }
        return lines;
    }

    [Fact]
    public void TheWeeksRoomLoadsWithBubblesAndTheDeskBesideSaraTalks()
    {
        AtticRoomGroup room = EnterAttic();
        Assert.StartsWith("AtticLobby_s02", room.name);
        Assert.True(room.gameObject.activeInHierarchy);
        Assert.Same(RoomLayer.Instance.transform, room.transform.parent);
        Assert.All(room.AtticObjects, o => Assert.Equal("attic_ui_indicator_diag", Bubble(o)));

        Press("Submit");
        Assert.True(AtticDialogueManager.isActive);
        Assert.False(GetField<GameObject>(Attic, "_uiLayer").activeSelf);
        EngineLoop.Step();
        Dialogue.Interact();   // still typing: ignored
        EngineLoop.Run(90);
        Assert.Equal("TBL_ATTIC_DESK_01", Line.text);

        Assert.Equal(new[] { "TBL_ATTIC_DESK_01", "TBL_ATTIC_DESK_02" }, ReadDialogue());
        Assert.False(AtticDialogueManager.isActive || Dialogue.dialogueContainer.activeSelf);
        Assert.True(GetField<GameObject>(Attic, "_uiLayer").activeSelf);
    }

    [Fact]
    public void AFarObjectsBubbleWalksSaraWithinTheFloorAndItsDialogueWaitsForTheMark()
    {
        AtticObject bed = EnterAttic().AtticObjects[1];
        AtticPlayableChar sara = Attic.Sara;

        bed.speechBubbleUI.OnPress(true);
        EngineLoop.Run(30);
        Assert.True(Attic.IsSaraMoving);
        Press("Cancel");
        Assert.False(Attic.IsSaraMoving);
        Assert.InRange(sara.transform.position.x, 1f, 2f);
        Press("Submit");   // nothing within reach
        Assert.False(AtticDialogueManager.isActive);

        bed.speechBubbleUI.OnPress(true);
        RunUntil(() => AtticDialogueManager.isActive, "the bed's dialogue did not begin", 300);
        Assert.Equal(3f, sara.transform.position.x);   // the floor ends at 3, within the bed's reach
        EngineLoop.Run(90);
        Assert.Equal(("TBL_ATTIC_BED_01", "TBL_ACTOR_SARA"), (Line.text, GetField<UILabel>(Balloon, "_labelActorName").text));
        Dialogue.Interact();
        Assert.False(Line.gameObject.activeInHierarchy, "the EXCITED mark replaces the balloon");
        Dialogue.Interact();   // the mark holds the dialogue for its time
        Assert.False(Line.gameObject.activeInHierarchy);
        Assert.Equal(new[] { "(mark)", "TBL_ATTIC_BED_02" }, ReadDialogue());
        Assert.False(AtticDialogueManager.isActive);
    }

    [Fact]
    public void BackFromTheLobbyTheCachedRoomReturnsWithItsBubblesPlacedOnce()
    {
        AtticRoomGroup room = EnterAttic();
        GameObject balloons = GetField<GameObject>(Attic, "_uiBalloonsRoot");
        InnLobbyView.Instance.ClickToPreparations();
        GameTest.ReadDialogue();   // week 2's first visit to the lobby menu tells of it
        Assert.False(Attic.gameObject.activeSelf);

        InnLobbyView.Instance.GoBack();
        RunUntil(() => !GetField<bool>(AtticRoomLoader.Instance, "isLoading"), "the room did not load again", 120);
        Assert.Same(room, AtticRoomLoader.Instance.CurrentRoomGroup);
        Assert.True(room.gameObject.activeSelf);
        Assert.Equal(2, balloons.GetComponentsInChildren<UIAtticIndicator>().Length);
        Assert.All(room.AtticObjects, o => Assert.Same(balloons.transform, o.speechBubbleUI.transform.parent));
    }
}
