/*
 * Turns the confirm, cancel, delete and rotate-right button clicks into C# events, and lets
 * callers show or hide the optional buttons. Listeners are added once in Awake and forward through
 * ?.Invoke, so a click with no subscriber does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmWidget : MonoBehaviour
{
    public Button ConfirmButton;
    [SerializeField] private Button CancelButton;
    [SerializeField] private Button DeleteButton;
    [SerializeField] private Button RotateRightButton;

    public event Action Confirmed;
    public event Action Canceled;
    public event Action Deleted;
    public event Action RotateRight;

    public bool IsRotationButtonVisible { set { RotateRightButton.gameObject.SetActive(value); } }
    public bool IsDeleteButtonVisible { set { DeleteButton.gameObject.SetActive(value); } }
    public bool IsCancelButtonVisible { set { CancelButton.gameObject.SetActive(value); } }
    /// <summary>
    /// The visibility setters toggle each button's GameObject, while the confirm button is only
    /// made non-interactable here.
    /// </summary>
    public bool IsConfirmButtonEnabled { set { ConfirmButton.interactable = value; } }

    private void Awake()
    {
        ConfirmButton.onClick.AddListener(() => Confirmed?.Invoke());
        CancelButton.onClick.AddListener(() => Canceled?.Invoke());
        DeleteButton.onClick.AddListener(() => Deleted?.Invoke());
        RotateRightButton.onClick.AddListener(() => RotateRight?.Invoke());
    }
}
