/*
 * Shows and hides decoration aura highlights and registers or removes the auras of decoration
 * views.
 */
using UnityEngine;

public interface IDecorationService : IService, IInitializable, ILateInitializable, IDestroyable
{
    void HighlightAura(Decoration decoration, Vector3 worldPos, Quaternion rotation);
    void HideAuraHighlights();
    void AddDecorationAura(DecorationView view);
    void RemoveDecorationAura(DecorationView view);
}
