/*
 * Shows a progress value as one image's fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickupEntityWidget : MonoBehaviour
{
    [SerializeField] private Image FillImage;

    public void SetFill(float fill)
    {
        FillImage.fillAmount = fill;
    }
}
