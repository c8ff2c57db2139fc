/*
 * Shows page dots in an NGUI grid, one clone of a template per page, with the current page at full
 * alpha and the rest at 0.2. InitNavigation rebuilds the dots for a page count, while
 * SetNavigationPage only changes the alphas of dots already built.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NGUI 페이지 네비게이션
/// </summary>
public class UIDotNavigation : MonoBehaviour
{
   private List<GameObject> listDot = new List<GameObject>();
   [SerializeField] private GameObject _refDot;
   [SerializeField] private UIGrid grid;
   
   public void InitNavigation(int totalPage, int defaultPage)
   {
      ResetNavigationPage();
      for (int i = 0; i < totalPage; i++)
      {
         var go = Instantiate(_refDot);
         go.transform.SetParent(grid.transform);
         go.transform.SetAsLastSibling();
         go.transform.localScale = Vector3.one;
         go.transform.localPosition = Vector3.zero;
         go.SetActive(true);

         // A defaultPage outside 0 to totalPage - 1 leaves every dot dimmed, and such a page does
         // the same in SetNavigationPage.
         if (i == defaultPage)
         {
            go.GetComponent<UISprite>().alpha = 1;
         }
         else
         {
            go.GetComponent<UISprite>().alpha = 0.2f;
         }
      
         listDot.Add(go);
      }
      // Runs after every dot is parented, so the grid lays them out in the order they were added.
      grid.Reposition();
   }

   public void SetNavigationPage(int currentPage)
   {
      for (int i = 0; i < listDot.Count; i++)
      {
         if (i == currentPage)
         {
            listDot[i].GetComponent<UISprite>().alpha = 1;
         }
         else
         {
            listDot[i].GetComponent<UISprite>().alpha = 0.2f;
         }
      }
   }

   public void ResetNavigationPage()
   {
      if (listDot == null)
      {
         return;
      }

      foreach (var dot in listDot)
      {
         // Destroy is deferred to frame end, so the dot is detached first to keep the grid from counting it.
         dot.transform.SetParent(null);
         Destroy(dot);
      }
      
      listDot.Clear();
   }
}
