/*
 * Drives a two-sided power bar built on a UISlider on the same object, animating its value with
 * LeanTween through the phases of a fight. OnEnable caches the slider and resets the overlay box,
 * so InitGuage and the other calls only work after the object has been enabled. InitGuage records
 * a baseline that the skill methods measure against. The float overload tweens the bar to a new
 * value and stretches the overlay box to show the gap from the baseline, while the bool overload
 * tweens back and shrinks the box away. ChangeGuageInBattle turns on an effect and queues a
 * shaking sequence, and ChangeGuageAfterBattle settles the bar at the winner's end and turns that
 * effect off.
 */
using System;
using UnityEngine;

public class PowerComparisonGauge :MonoBehaviour
{
    /// <summary>
    /// Baseline value set by InitGuage; the skill methods tween back to it and size the overlay
    /// against it.
    /// </summary>
    private float _guageValueOrigin;
    private float _tweenTime = 0.25f;
    private UISlider _guageBar;

    public GameObject _thumb;

    public GameObject _thumb_normal;
    public GameObject _thumb_varBox;
    public GameObject _thumb_VFX;

    private void OnEnable()
    {
        _guageValueOrigin = 0;
        _guageBar = gameObject.GetComponent<UISlider>();

        _thumb_normal.SetActive(true);

        // Matching the overlay's width to the filled part of the bar makes its X scale read as a
        // fraction of the bar, so a scale of 0.2 covers a fifth of it.
        _thumb_varBox.GetComponent<UI2DSprite>().width = _guageBar.foregroundWidget.width;
        // Collapsed to zero width so the first skill change grows it from nothing.
        _thumb_varBox.transform.localScale = new Vector3(0, 1, 1);

        _thumb_varBox.SetActive(false);
        _thumb_VFX.SetActive(false);
    }


    public void InitGuage(float guageValue)
    {
        _guageValueOrigin = guageValue;

        _guageBar.value = guageValue;
    }

    public void ChangeGuageBySkill(bool doReset)
    {
        // Passing false leaves both the bar and the overlay as they are.
        if (!doReset)
            return;

        float initValue = _guageBar.value;
        float endValue = _guageValueOrigin;

        LeanTween.value(gameObject, initValue, endValue, _tweenTime).setOnUpdate((float val) => {
            _guageBar.value = val;//무지개 게이지 시각적 보정
        });

        // The overlay shrinks to zero before being hidden, so the next skill change starts again
        // from zero width.
        _thumb_varBox.transform.LeanScaleX(0, _tweenTime).setOnComplete(() => {
            _thumb_varBox.SetActive(false);
        });//손수 게이지 시각적 보정
    }
    public void ChangeGuageBySkill(float value)
    {
        float initValue = _guageBar.value;
        float endValue = value;

        // The gap between baseline and target is used directly as the overlay's X scale; a
        // baseline of 0.6 and a value of 0.4 give 0.2.
        float varValue = _guageValueOrigin - endValue;

        LeanTween.value(gameObject, initValue, endValue, _tweenTime).setOnUpdate((float val) => {
            _guageBar.value = val;//무지개 게이지 시각적 보정
        });

        _thumb_varBox.SetActive(true);

        _thumb_varBox.transform.LeanScaleX(varValue, _tweenTime);//손수 게이지 시각적 보정
    }


    public void ChangeGuageBeforeBattle(float value)
    {
        _guageBar.value = value;
        _thumb_varBox.SetActive(false);
    }



    public void ChangeGuageInBattle(float time)
    {
        float initValue = _guageBar.value;

        var cycles = new float[]
        {
            2f, 2f, 3f, 8f
        };//진동 횟수
        var oscillations = new float[]
        {
            0.1f, 0.10f, 0.08f, 0.05f
        };//진동 세기
        float curValue = initValue;
        float destValue = 0;
        float diffValue = 0;

        bool isAdd = true;

        LTSeq seq = LeanTween.sequence(true);
        // The effect stays on until the tween in ChangeGuageAfterBattle completes.
        _thumb_VFX.SetActive(true);


        for (int i = 0; i < cycles.Length; ++i)
        {
            var cycle = cycles[i];
            // Each of the four stages lasts a quarter of time, because a stage with cycle swings
            // makes two tweens per swing of time / (cycle * 4 * 2) seconds. With time 2 and the
            // first stage's 2 swings, each tween takes 0.125 s and the stage takes 0.5 s.
            var amp = time / (cycle * cycles.Length * 2);

            for (int j = 0; j < cycle; j++)
            {
                var oscill = oscillations[i];
                var range = oscill / 5;
                // Swing size is the stage strength give or take a fifth, so 0.1 gives a random
                // value between 0.08 and 0.12.
                diffValue = UnityEngine.Random.Range(oscill - range, oscill + range);
                curValue = initValue;

                // Every swing starts from the starting value and alternates up and down, clamped
                // to the slider's 0..1 range, so the bar shakes around where it began and returns
                // there.
                if (isAdd)
                {
                    destValue = Mathf.Min(curValue + diffValue, 1);
                    isAdd = false;
                }
                else
                {
                    destValue = Mathf.Max(curValue - diffValue, 0);
                    isAdd = true;
                }

                // The outward and return tweens are appended in order, so all swings play one
                // after another.
                seq.append(LeanTween.value(gameObject, curValue, destValue, amp).setOnUpdate((float val) => {
                    _guageBar.value = val;
                }));
                seq.append(LeanTween.value(gameObject, destValue, initValue, amp).setOnUpdate((float val) => {
                    _guageBar.value = val;
                }));
            }
        }
    }

    public void ChangeGuageAfterBattle(CampType winnerCamp)
    {
        var initValue = _guageBar.value;
        var endValue = 0.5f;

        // MOUNTAIN moves the bar to 0 and SEASIDE to 1; any other camp stops it at the middle,
        // 0.5.
        if (winnerCamp == CampType.MOUNTAIN)
        {
            endValue = 0;
        }
        else if (winnerCamp == CampType.SEASIDE)
        {
            endValue = 1;
        }

        LeanTween.value(gameObject, initValue, endValue, _tweenTime).setEase(LeanTweenType.easeOutExpo).setOnUpdate((float val) => {
            _guageBar.value = val;
        }).setOnComplete(() =>
        {
            _thumb_VFX.SetActive(false);
        });
    }
}
