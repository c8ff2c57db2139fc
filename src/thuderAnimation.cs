/*
 * Hides its own game object when IsFinished is invoked.
 */
using UnityEngine;

public class thuderAnimation : MonoBehaviour
{
    private void IsFinished() {

        this.gameObject.SetActive(false);
    }
}
