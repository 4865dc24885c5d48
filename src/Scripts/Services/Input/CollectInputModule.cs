/*
 * Forwards a click on this object to the collectable view found on it or a parent at Start, and
 * reports the click as handled.
 */
using UnityEngine;

public class CollectInputModule : MonoBehaviour , IClickable
{
    private ICollectableView _collectableView;

    private void Start()
    {
        _collectableView = GetComponentInParent<ICollectableView>();
    }

    public InputModulePriority Priority => InputModulePriority.CollectCoins;
    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public bool OnClick(Ray ray)
    {
        _collectableView.Collect();
        return true;
    }
}
