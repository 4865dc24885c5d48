/*
 * Service that places a room, exposes a settable reactive open flag, and signals placement through
 * a Unit stream.
 */
using System;
using UniRx;
using UnityEngine;

public interface IRoomPlacerService : IService
{
    ReactiveProperty<bool> IsOpened { get; set; }
    void PlaceRoom(Room room);
    IObservable<Unit> OnRoomPlaced();
}
