/*
 * Keeps a scene-wide instance that switches bird objects on. Every listed bird starts hidden, a
 * random one is activated on request, and enabling the component shows a separate bird object and
 * plays an ambient bird sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class BirdFlyingEffect : MonoBehaviour
{
    public static BirdFlyingEffect Instance { get; set; }

    public List<GameObject> birdTypeList;
    
    public GameObject birdsBeSunny;

    private void Awake() {
        Instance = this;
    }

    void Start()
    {
        for (int i = 0; i < birdTypeList.Count; i++)
        {
            birdTypeList[i].SetActive(false);
        }
    }

    private void OnEnable() {
        PlayBirdsBeSunny(true);
    }
    
    public void PlayRandomBirdType() {

        // The integer Random.Range excludes its upper bound, so the index stays within 0 to
        // Count-1.
        int intRandom = Random.Range(0, birdTypeList.Count);
        
        birdTypeList[intRandom].SetActive(true);
    }
    public void PlayBirdsBeSunny(bool isActive) {

        if (isActive == true) {
            birdsBeSunny.SetActive(true);
            SoundManager.Instance.PlaySoundByName("sfx_ambi_birds", 0.0f);
        } else {
            birdsBeSunny.SetActive(false);
        }
    }
}
