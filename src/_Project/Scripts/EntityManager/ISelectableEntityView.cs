/*
 * Gives selection code the entity view, the staff member view and the Unity GameObject behind a
 * selectable object.
 */
using System;
using AI;
using GameSparks.Platforms;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

public interface ISelectableEntityView
{
    IEntityView EntityView { get; }
    IStaffMemberView StaffMemberView { get; }
    GameObject gameObject { get; }
}
