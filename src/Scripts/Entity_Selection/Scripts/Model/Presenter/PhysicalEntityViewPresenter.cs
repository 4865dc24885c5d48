/*
 * Declares no members; it joins EntityViewPresenter to the physical-entity presenter interface.
 */
using UniRx;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EntitySelection
{
    public class PhysicalEntityViewPresenter : EntityViewPresenter, IPhysicalEntityViewPresenter
    {
    }
}
