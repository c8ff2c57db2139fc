/*
 * Shows wisp availability as a row of icons with a count label, and replays a pickup effect. Icons
 * are assigned by index in bands: normal first, then reserved, then in use up to the total, and
 * any beyond the total are hidden.
 */
using UnityEngine;

public class UIWispInfo : MonoBehaviour
{
    [SerializeField] private UILabel labelNum;
    [SerializeField] private UIWorkerToken[] wispIcon;
     private int curUsableWisp;
     [SerializeField] private GameObject fxGetWisp;

     public void SetTextNumberOfWisps(int normalWispNum, int reservedWispNum, int wispCount, bool isReturning)
     {
         for (int i = 0; i < wispIcon.Length; i++)
         {
             // For example, normal 2, reserved 1 and total 5 give icons 0–1 normal, icon 2
             // reserved, icons 3–4 using, and later icons hidden.
             if (i < normalWispNum)
             {
                 wispIcon[i].SetWispState(WorkerState.NORMAL);
             }
             else if (i < normalWispNum + reservedWispNum)
             {
                 wispIcon[i].SetWispState(WorkerState.RESERVED);
             }
             else if (i < wispCount)
             {
                 wispIcon[i].SetWispState(WorkerState.USING);
             }
             else
             {
                 wispIcon[i].Hide();
             }
         }

         // Shows usable wisps over the total, for example 2/5.
         labelNum.text = normalWispNum + "/" + wispCount;

         if (isReturning)
         {
             // Toggling the effect off and then on replays it when a wisp returns.
             if (fxGetWisp.activeSelf)
             {
                 fxGetWisp.SetActive(false);
             }
             fxGetWisp.SetActive(true);
         }

         curUsableWisp = normalWispNum;
     }

     public void PlayWispEffect()
     {
         if (fxGetWisp.activeSelf)
         {
             fxGetWisp.SetActive(false);
         }
         fxGetWisp.SetActive(true);
     }
 }
