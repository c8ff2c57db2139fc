/*
 * Each week after the first turns the needle a further -90° and adds a quarter fill, so week 3
 * gives -180° and 0.5.
 */
using UnityEngine;

public class UIMoonClock : MonoBehaviour
{
    [SerializeField] UISprite _needle;
    [SerializeField] UISprite _gaugeCurrent;

    public void SetMoonClock(int weekNum) {
        int angle = -90 * (weekNum - 1);
        _needle.transform.localRotation = Quaternion.Euler(0, 0, angle);

        _gaugeCurrent.fillAmount = (weekNum - 1) / 4f;
    }
}
