/*
 * Contract for a cloud save service that exposes the user ID, player data and typed requests, and
 * persists either locally or to the server, optionally marked important.
 */
using System;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Core;
using Newtonsoft.Json;
using UnityEngine;
using UniRx;

namespace Cloud
{
    public interface ICloudLoadSaveService : IService
    {
        string UserID { get; }
        
        PlayerCloudData GetPlayerData();

        T GetRequest<T> () where T : IRequest;
        
        void LocalPersist();
        IObservable<Unit> PersistToServer(bool important = false);
    }
}
