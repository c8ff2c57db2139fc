/*
 * Shows a text balloon that follows a stage character on screen, and Show keeps at most one per
 * character through a static list of live balloons. Show finishes any balloon already tied to the
 * character, then spawns, registers and fills a new one. Update repositions it each frame, and
 * OnFinished removes it from the list and despawns it.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CommonTalkBalloon : UIMecanimEffect
{
    private static List<CommonTalkBalloon> _balloons = new List<CommonTalkBalloon>();

    public UILabel labelText;

    public UISprite bgImg;

    private string defaultTextColor;

    public CharacterInStage _refCharacter;

    public CharacterInStage RefCharacter => _refCharacter;

    /// <summary>
    /// 기본 높이
    /// </summary>
    private int _defaultHeight;

    private void Awake()
    {
        // Captured once at Awake, so GetPosition can lift the balloon by however much the
        // background has grown since.
        _defaultHeight = bgImg.height;
    }

    public static void Show( string descText, CharacterInStage character)
    {
        var balloon = _balloons.Find(x => x.RefCharacter == character);
        if (balloon != null)
        {
            balloon.OnFinished();
        }

        var go = UILoader.SpawnByPath("Prefabs/UI/ToolTips/CommonTalkBalloon");
        if (go == null)
        {
            return;
        }

        go.SetParent(ViewLayer.Instance.transform);
        go.localScale = Vector3.zero;

        var script = go.GetComponent<CommonTalkBalloon>();
        _balloons.Add(script);

        script.SetContents(descText, character);
    }

    private void SetContents(string descText, CharacterInStage character)
    {
        transform.position = GetPosition();
        bgImg.gameObject.SetActive(true);
        // Turns two-character backslash-n sequences in the text into real line breaks.
        descText = descText.Replace(@"\n", "\n");

        if (labelText != null)
        {
            labelText.text = descText;
        }

        gameObject.SetActive(true);
        _refCharacter = character;
    }

    private void Update()
    {
        if (_refCharacter == null || Camera.main == null)
        {
            return;
        }

        transform.position = GetPosition();
    }

    private Vector3 GetPosition()
    {
        if (_refCharacter == null || Camera.main == null)
        {
            return Vector3.zero;
        }

        // Example: a background 50 pixels taller than at Awake gives 50 * 0.0008 = 0.04, so the
        // total lift is 0.09.
        var resizeY = (bgImg.height - _defaultHeight) * 0.0008f;
        var pos = Camera.main.WorldToViewportPoint(_refCharacter.transform.position);
        // Maps the character's point from the main camera's viewport into the UI camera's world
        // space.
        pos = UICamera.mainCamera.ViewportToWorldPoint(pos);

        return pos + new Vector3(0, 0.05f + resizeY, 0);
    }

    public override void OnFinished()
    {
        bgImg.gameObject.SetActive(false);
        _balloons.Remove(this);
        _refCharacter = null;
        UILoader.Despawn(transform);
    }
}
