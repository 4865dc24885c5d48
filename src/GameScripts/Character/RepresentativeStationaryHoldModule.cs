/*
 * Passes each hold-pointer callback through to whichever IHoldPointerStationary was last given to
 * SetModuleToRepresent, so one GameObject can stand in for a module that may change. Priority and
 * GetGameObject report None and null while no module is set, but the hold callbacks dereference it
 * directly, so a module must be set before any hold arrives.
 */
using UnityEngine;

public class RepresentativeStationaryHoldModule : MonoBehaviour, IHoldPointerStationary
{
    /// <summary>
    /// Target of all forwarding; null until SetModuleToRepresent runs, and replaceable at any time.
    /// </summary>
    IHoldPointerStationary _actualModule;

    public InputModulePriority Priority {
        get { return _actualModule != null ?_actualModule.Priority : InputModulePriority.None; }
    }

    public GameObject GetGameObject()
    {
        return _actualModule != null ? _actualModule.GetGameObject() : null;
    }

    public bool OnHoldStarted(Vector2 mousePos)
    {
        return _actualModule.OnHoldStarted(mousePos);
    }

    public bool OnHoldEnded()
    {
        return _actualModule.OnHoldEnded();
    }

    public void OnHoldStationary()
    {
        _actualModule.OnHoldStationary();
    }

    public void OnStationaryToMoving()
    {
        _actualModule.OnStationaryToMoving();
    }

    /// <summary>
    /// Passing null returns Priority to None and GetGameObject to null.
    /// </summary>
    public void SetModuleToRepresent(IHoldPointerStationary holdPointerStationary)
    {
        _actualModule = holdPointerStationary;
    }
}
