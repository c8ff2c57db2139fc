/*
 * Drives the stage's visual and sound weather. PlayWeatherEffect maps a weather type to the rain,
 * sunny, lightning-flash or heatwave setup and ignores a repeat of the current type. Awake must
 * run first: it caches the camera's fog component and the fog sprite's starting alpha, and
 * pre-spawns three hidden cloud objects that the sunny and rainy paths toggle. Rain fades the fog
 * back to its starting alpha and only then turns on rain, ripples, the loop sound and the
 * lightning flash. Sunny fades the fog toward 0.08 and brings back clouds and birds.
 */
using AkilliMum.SRP.D2WeatherEffects.URP;

using System.Collections.Generic;

using TMPro;

using UnityEngine;
using UnityEngine.Rendering.Universal;

public class WeatherEffect : MonoBehaviour
{
    #region 변수

    /// <summary>
    /// Filled once in Awake. SetEffects reads its first element, so the list must not be empty when
    /// rain or sun plays.
    /// </summary>
    List<GameObject> cloudFlowEffectList = new List<GameObject>();

    public Camera _mainCamera;

    public SpriteRenderer fog;

    public GameObject rain;
    public GameObject lighteningObj;
    public GameObject cloudFlowEffect;
    public GameObject birdFlyingEffect;
    public GameObject rainRippleEffect;
    public GameObject thunderEffect;

    public GameObject cameraFlare;
    public LightningStrikeEffect lighteningStrikeEffect;

    /// <summary>
    /// Fog alpha as authored in the scene, read in Awake; the rainy path fades back to it.
    /// </summary>
    private float _defaultFogAlpha = 0;
    /// <summary>
    /// Starts as NONE, so the first call with any other type passes the repeat check.
    /// </summary>
    private WeatherType _currentWeather = WeatherType.NONE;

    D2FogsSprite fogs;

    #endregion
    #region LifeCycle

    void Awake()
    {
        fogs = _mainCamera.GetComponent<D2FogsSprite>();
        _defaultFogAlpha = fog.color.a;
        InitEffects(cloudFlowEffect, cloudFlowEffectList, 3);
        // Heatwave starts off, which disables the camera's heat distortion and the flare.
        SetHeatwave(false);
    }
    #endregion

    #region 인게임에서 재생할 날씨와 테스트 시 같이 쓰이는 public 메서드


    public void PlayWeatherEffect(WeatherType weatherType)
    {
        // A repeat call with the current type returns at once, so sounds and fades are not
        // restarted.
        if (_currentWeather == weatherType) return;
        switch (weatherType)
        {
            case WeatherType.RAINY:
                PlayRainyEffect();
                SetHeatwave(false);
                break;
            // Lightning reuses the rain setup; PlayRainyEffect decides from turn parity whether
            // the flash shows.
            case WeatherType.LIGHTNING:
                PlayRainyEffect(true);
                SetHeatwave(false);
                break;
            case WeatherType.SUNNY:
                PlaySunnyEffect();
                SetLighteningEffect(false);
                SetHeatwave(false);
                break;
            // Heatwave only toggles distortion and flare; rain or sun objects from the previous
            // weather stay as they were.
            case WeatherType.HEATWAVE:
                SetHeatwave(true);
                break;

            // Snow and gale change no objects but still become the current weather, so a repeat of
            // either is skipped.
            case WeatherType.SNOWY:
                break;
            case WeatherType.GALE:
                break;
        }
        _currentWeather = weatherType;
    }
    public void SetLighteningEffect(bool isActive)
    {
        if (isActive)
        {
            TweenAlpha alpha = lighteningObj.GetComponent<TweenAlpha>();
            alpha.ResetToBeginning();
            alpha.PlayForward();
            // The tween restarts from its start value and then repeats as a loop while the object
            // is active.
            alpha.style = UITweener.Style.Loop;
            lighteningObj.SetActive(true);
        }
        else
        {
            // When the flash is already visible, the loop is switched to a single run and the
            // object is hidden once that run ends, so the flash fades out instead of cutting off.
            if (lighteningObj.activeSelf)
            {
                TweenAlpha alpha = lighteningObj.GetComponent<TweenAlpha>();
                alpha.style = UITweener.Style.Once;
                alpha.SetOnFinished(() => lighteningObj.SetActive(false));
            }
            else
            {
                lighteningObj.SetActive(false);
            }
        }

    }
    public void PlayLighteningStrikeFx(System.Action callBack = null)
    {

        lighteningStrikeEffect.Play();


        // The 0.3 shake plays only if the cached camera has a CameraControl; callBack runs when
        // the strike effect reports that it has finished.
        CameraControl cameraControl = _mainCamera.GetComponent<CameraControl>();
        if (cameraControl != null)
            cameraControl.PlayCameraEffect(CameraEffectType.SHAKE, 0.3f);
        lighteningStrikeEffect.SetOnFinished(() =>
        {
            callBack?.Invoke();
        });
    }

    public void SetHeatwave(bool isActive)
    {
        // Uses Camera.main rather than _mainCamera, and that camera must carry a CameraControl.
        Camera.main.GetComponent<CameraControl>().SetHeatDistortion(isActive);
        cameraFlare.SetActive(isActive);
    }

    #endregion
    //-------------------------------------------
    #region i : 날씨에 따른 이펙트 생성, Set 구현
    void InitEffects(GameObject prefab, List<GameObject> list, int num)
    {

        // Each instance is hidden at creation; cloud instances also receive their position in the
        // pool as c_index.
        for (int i = 0; i < num; i++)
        {
            GameObject temp = Instantiate(prefab);
            list.Add(temp);
            list[i].SetActive(false);
            if (list == cloudFlowEffectList)
                list[i].GetComponent<CloudFlowEffect>().c_index = i;
        }
    }

    void SetEffects(List<GameObject> list, bool isActive)
    {
        // The pool is toggled as a whole, so the first element's state stands for all of them and
        // a match skips the loops.
        if (list[0].activeSelf == isActive)
            return;
        if (isActive)
        {
            for (int i = 0; i < list.Count; i++)
                list[i].SetActive(true);
        }
        else
        {
            for (int i = 0; i < list.Count; i++)
                list[i].SetActive(false);
        }

    }
    void SetCloudsColor(string color)
    {

        // Only "dark" gives clouds 0.15 alpha; "normal" and any other string give 0.05.
        switch (color)
        {
            case "dark":
                for (int i = 0; i < cloudFlowEffectList.Count; i++)
                {
                    cloudFlowEffectList[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.15f);
                }
                break;
            case "normal":
                for (int i = 0; i < cloudFlowEffectList.Count; i++)
                {
                    cloudFlowEffectList[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.05f);
                }
                break;
            default:
                for (int i = 0; i < cloudFlowEffectList.Count; i++)
                {
                    cloudFlowEffectList[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.05f);
                }
                break;

        }

    }
    void PlaySunnyEffect()
    {
        rainRippleEffect.SetActive(false);
        rain.gameObject.SetActive(false);
        SoundManager.Instance.StopLoopSound("sfx_ambi_rain_loop");

        SetEffects(cloudFlowEffectList, true);
        birdFlyingEffect.SetActive(true);
        BirdFlyingEffect.Instance.PlayBirdsBeSunny(true);

        SetCloudsColor("normal");

        // The fade to 0.08 alpha over 0.7 seconds runs only when the fog sprite exists and is
        // active.
        if (fog != null && fog.gameObject.activeSelf)
        {

            float curAlpha = fog.color.a;
            LeanTween.value(fog.gameObject, curAlpha, 0.08f, 0.7f).setOnUpdate((float val) =>
            {
                fog.color = new Color(fog.color.r, fog.color.g, fog.color.b, val);
            });
        }


    }
    void PlayRainyEffect(bool withLightning = false)
    {
        int percentage;
        // The flash shows on odd turns: turn 3 gives percentage 1 and a flash, and turn 4 gives
        // none. Free mode uses the turn within the week; story mode uses the stage turn count.
        if (withLightning && (StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount) % 2 != 0)
            percentage = 1;
        else
            percentage = 0;

        bool showLightning = (percentage == 1);

        // 이펙트 세팅
        birdFlyingEffect.SetActive(false);
        SetEffects(cloudFlowEffectList, false);

        // 효과음 세팅
        SoundManager.Instance.PlaySoundByName("sfx_ambi_rain", 0);

        // Everything after the fade depends on the camera having a D2FogsSprite. Without it, only
        // the birds, the clouds and the one-shot rain sound change.
        if (fogs != null)
        {
            float curAlpha = fog.color.a;
            LeanTween.value(fog.gameObject, curAlpha, _defaultFogAlpha, 0.5f).setOnUpdate((float val) =>
            {
                fog.color = new Color(fog.color.r, fog.color.g, fog.color.b, val);
            }).setOnComplete(() =>
                {


                    // Rain visuals, the loop sound and the flash start only after the 0.5-second
                    // fade completes.
                    rainRippleEffect.SetActive(true);
                    rain.gameObject.SetActive(true);
                    SoundManager.Instance.PlayLoopSoundByName("sfx_ambi_rain_loop", SoundType.AMBIENCE);

                    if (showLightning)
                    {
                        SetLighteningEffect(true);
                    }
                    else
                    {
                        SetLighteningEffect(false);
                    }
                }
            );
        }
    }
    #endregion

}
