/*
 * Button with an info label; initialization only runs the base class setup.
 */
using UnityEngine;

public class StageActionButton : UIButton
{
    [SerializeField]
    public UILabel infoLabel;

    protected override void OnInit()
    {
        base.OnInit();
    }

    public void OnClicked()
    {
    }
}
