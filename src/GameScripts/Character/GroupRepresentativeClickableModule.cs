/*
 * Lets one component stand in as a single clickable for a group. Before SetClickables it reports
 * priority None and its own GameObject. After that, priority and GameObject come from the first
 * entry, and a click is offered to the entries in list order until one accepts it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GroupRepresentativeClickableModule : MonoBehaviour, IClickable
{
    InputModulePriority _modulePriority;
    List<IClickable> _clickableModules;

    public InputModulePriority Priority
    {
        get { return _clickableModules != null ? _modulePriority : InputModulePriority.None; }
    }

    public GameObject GetGameObject()
    {
        return _clickableModules != null ? _clickableModules[0].GetGameObject() : gameObject;
    }

    public bool OnClick(Ray ray)
    {
        if (_clickableModules == null)
            return false;
        for (var i = 0; i < _clickableModules.Count; i++)
        {
            if (_clickableModules[i].OnClick(ray))
                return true;
        }
        return false;
    }

    public void SetClickables(List<IClickable> clickables)
    {
        _clickableModules = clickables;
        // Entry 0 is read here, so the list needs at least one item.
        _modulePriority = _clickableModules[0].Priority;
    }
}
