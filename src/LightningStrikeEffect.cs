/*
 * Shows a lightning object and switches the portal animation once IsFinished runs. After
 * IsFinished clears the playing flag, the next Update runs the onFinished callbacks and hides the
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightningStrikeEffect : MonoBehaviour {

    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private bool isPlaying;

    public void SetOnFinished( EventDelegate.Callback del )
    {
        EventDelegate.Set( onFinished, del );
    }

    public void Play() {
        isPlaying = true;

        gameObject.SetActive(true);
        // Earlier callbacks are dropped here, so SetOnFinished must come after Play for them to
        // run.
        onFinished.Clear();
    }

    void Update() {
        if (isPlaying == false && onFinished != null ) {
            EventDelegate.Execute(onFinished);
            gameObject.SetActive(false);
        }
    }

    private void IsFinished() {
        InnManagerOnStage.Instance.SetPortalAnimation(4);
        isPlaying = false;
    }
}
