/*
 * Hides this bird, then activates another random bird through the shared effect.
 */
using UnityEngine;

public class BirdAnimation : MonoBehaviour
{
    private void IsFinished() {

        this.gameObject.SetActive(false);
        BirdFlyingEffect.Instance.PlayRandomBirdType();
    }
}
