/*
 * Holds one competition's saved state: its ID, type, equipment, joined regular, best result,
 * attempt counts and a reactive end value. It also packs these fields into request data for the
 * server.
 */
using System;
using GameSparks.Core;
using UniRx;
using UnityEngine;

[Serializable]
public class Competition
{
    public string ID;
    public CompetitionType Type;
    public GymEquipment Equipment;

    public string RegularCustomerName;
    public int Result;

    public int PlayAttempts;
    public int PurchasedAttempts;

    public ReactiveProperty<double> CompetitionEnd;

    /// <summary>
    /// Packs the ID, participating regular, result and both attempt counts into request data. Type,
    /// Equipment and CompetitionEnd are not sent.
    /// </summary>
    public GSRequestData GetJoinCompetitionEventData()
    {
        GSRequestData data = new GSRequestData();
        data.AddString("id", ID.ToString());
        data.AddString("regularName", RegularCustomerName);
        data.AddNumber("result", Result);
        data.AddNumber("playAttempts", PlayAttempts);
        data.AddNumber("purchasedAttempts", PurchasedAttempts);

        return data;
    }
}
