/*
 * Lets a usable entity's view stream its remaining time and give a point for floating text.
 */
using System;
using AI;
using GameSparks.Api.Messages;
using UniRx;
using UnityEngine;

public interface IUsableEntityView
{
    IObservable<float> TimeLeft { get; }
    Vector3 GetFlyingTextPoint();
}
