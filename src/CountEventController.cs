/*
 * Base for counted events: it holds a tick count, a difficulty and two callbacks, one for count
 * changes (sent as a string) and one for reaching the maximum, and subclasses override the limits,
 * which default to 0.
 */
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CountEventController
{
    public delegate void OnCountChanged(string i);
    public OnCountChanged onCountChanged;

    public delegate void OnCountReachedToMax();
    public OnCountReachedToMax onCountReachedToMax;

    private protected DifficultyType _difficulty;
    private protected int _tickCount; // 0 ~ MAX_Number

    public int CurTickCount => _tickCount;
    public virtual void UpdateUI(){}

    public virtual int MAX_NUMBER => 0;
    public virtual int MIN_NUMBER => 0;
}
