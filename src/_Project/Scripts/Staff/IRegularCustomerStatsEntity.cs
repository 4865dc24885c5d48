/*
 * Entity contract exposing a regular customer's stats as a read-only property.
 */
using AI;
using UnityEngine;

public interface IRegularCustomerStatsEntity : IEntity
{
    RegularStats Stats { get; }
}
