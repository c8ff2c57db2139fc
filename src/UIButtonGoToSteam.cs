/*
 * Shows this button only in the prologue build; clicking opens a Steam store page in the browser.
 */
using UnityEngine;

public class UIButtonGoToSteam : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(DIConstants.CurBuildType == GameBuildType.PROLOGUE);
    }

    public void ClickGoSteam()
    {
        Application.OpenURL("https://store.steampowered.com/app/000000/");
    }
}
