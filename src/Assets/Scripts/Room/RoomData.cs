/*
 * Room layout stored as a list of floors. The constructor creates the given number of empty
 * floors. LoadLevel fetches "<name>.room" from the Levels folder in streaming assets and parses it
 * as JSON with JsonUtility.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UniRx;
using UnityEngine;

[Serializable]
public class RoomData
{
    public List<RoomFloor> Floors;

    public RoomData(int floors)
    {
        Floors = new List<RoomFloor>(floors);

        for (int i = 0; i < floors; ++i)
        {
            Floors.Add(new RoomFloor(0));
        }
    }
    
    public static IObservable<RoomData> LoadLevel(string gymRoom)
    {
        string path = Path.Combine(Application.streamingAssetsPath, "Levels");
        path = Path.Combine(path, gymRoom + ".room");
        return ObservableWWW.Get(path.Contains("://") ? path : "file://" + path).Select(roomJsonData => JsonUtility.FromJson<RoomData>(roomJsonData));
    }
}
