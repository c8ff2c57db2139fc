/*
 * Keeps a scene-wide instance, hides every listed thunder object on start and then activates one
 * at random. PlayRandomThunderType can be called again to activate another.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThunderEffect : MonoBehaviour
{
    public static ThunderEffect Instance { get; set; }

   
    public List<GameObject> thunderTypeList;
 

    private void Awake() {
        Instance = this;
    }

    void Start()
    {
        for (int i = 0; i < thunderTypeList.Count; i++)
        {
            thunderTypeList[i].SetActive(false);
        }
        PlayRandomThunderType();
    }
    
    public void PlayRandomThunderType() {

        int intRandom = Random.Range(0, thunderTypeList.Count);
        thunderTypeList[intRandom].SetActive(true);
     
    }
}
