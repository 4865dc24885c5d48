/*
 * Sets the "Shake" trigger on an Animator assigned in the Inspector.
 */
using UniRx;
using UnityEngine;

public class AscendButtonShake : MonoBehaviour
{
    [UnityEngine.SerializeField] private UnityEngine.Animator AscendButtonAnimator;

    private void ShakeButton(Unit unit)
    {
        // The Unit argument carries no data and is ignored.
        AscendButtonAnimator.SetTrigger("Shake");
    }
}
