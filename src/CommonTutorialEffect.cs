/*
 * Spawns a pointer effect on the popup layer at a given position and aims its bouncing arrow in
 * one of four directions. Show spawns and registers the instance. SetContents positions, scales
 * and aims it, then starts a delayed alpha fade whose finish calls Hide to despawn it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonTutorialEffect : MonoBehaviour
{
    private static List<CommonTutorialEffect> _effects = new List<CommonTutorialEffect>();

    [SerializeField] private int _effectCount = 3;
    [SerializeField] private int _effectPosRadius = 72;
    [SerializeField] private TweenPosition _arrowTwPos;

    public static void Show(Vector3 refPos, TutorialPointerType pointerType = TutorialPointerType.BOTTOM, float scale = 1f)
    {
        var go = UILoader.SpawnByPath("Prefabs/UI/Common/CommonTutorialEffect");
        if (go == null)
        {
            return;
        }

        go.transform.SetParent(PopupLayer.Instance.transform);
        go.transform.localScale = Vector3.one;
        var script = go.GetComponent<CommonTutorialEffect>();
        _effects.Add(script);
        
        script.SetContents(refPos, pointerType, scale);
    }

    private void SetContents(Vector3 refPos, TutorialPointerType pointerType = TutorialPointerType.BOTTOM, float scale = 1f)
    {
        if (refPos == Vector3.zero)
        {
            Debug.Log("엉뚱한 좌표인지 확인하세요.");
        }

        gameObject.SetActive(true);
        // Scale is reset to one before CalculatePosition because the inverse transform includes
        // this object's own scale; the requested scale is applied only afterwards.
        transform.localScale = Vector3.one;
        // false 상태로 두었을 경우, 알파 값 때문에 TweenAlpha.Begin 의 OnFinished가 호출되지 않아 강제로 1 씌워준다.
        var panel = gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = 1f;
        }

        transform.localPosition = CalculatePosition(refPos);

        transform.localScale = Vector3.one * scale;
        
        Vector3 arrowFromPos = Vector3.zero;
        Vector3 arrowToPos = Vector3.zero;
        switch (pointerType)
        {
            case TutorialPointerType.LEFT:
                // Each direction moves the arrow from the radius 12 units toward the centre: with
                // the default 72, LEFT runs between x = -72 and x = -60.
                arrowFromPos = new Vector3(-_effectPosRadius, 0, 0);
                arrowToPos = new Vector3(-(_effectPosRadius - 12), 0, 0);
                break;
            case TutorialPointerType.RIGHT:
                arrowFromPos = new Vector3(_effectPosRadius, 0, 0);
                arrowToPos = new Vector3(_effectPosRadius - 12, 0, 0);
                break;
            case TutorialPointerType.BOTTOM:
                arrowFromPos = new Vector3(0, -_effectPosRadius, 0);
                arrowToPos = new Vector3(0, -(_effectPosRadius - 12), 0);
                break;
            case TutorialPointerType.TOP:
                arrowFromPos = new Vector3(0, _effectPosRadius, 0);
                arrowToPos = new Vector3(0, _effectPosRadius - 12, 0);
                break;
        }
        _arrowTwPos.from = arrowFromPos;
        _arrowTwPos.to = arrowToPos;
        // Turns the arrow 90 degrees for each step of pointerType's enum value.
        _arrowTwPos.transform.localRotation = Quaternion.Euler(0, 0, (360 / 4) * (int)pointerType);
        
        // 2~3 번 왔다갔다 함. 끝날 때 OnFinished에서 (보통은 디스폰 처리) 처리가 필요함
        TweenAlpha.Begin(gameObject, 0.15f, 0, _arrowTwPos.duration * _effectCount).SetOnFinished(() => Hide());
    }

    /// <summary>
    /// Reached when the fade ends, which starts after the arrow tween duration times _effectCount:
    /// a 0.5 second tween with count 3 fades from 1.5 to 1.65 seconds.
    /// </summary>
    private void Hide()
    {
        UILoader.Despawn(transform);
    }

    private Vector3 CalculatePosition(Vector3 refPos)
    {
        // Applies the inverse rotation and scale but not translation, so refPos is handled as a
        // vector, not a point.
        return transform.InverseTransformVector(refPos);
    }
}
