/*
 * Loads the room JSON file named by the first CSV entry from streaming assets and assigns the
 * parsed RoomData to the field asynchronously.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UniRx;

public class RoomDataImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        if (data.Count() == 0)
        {
            Debug.LogWarning(string.Format("Failed to import {0} because no data!", field.Name));
            return;
        }

        var value = data.First().Data;

        //load room data 
        var rootPath = Path.Combine(Application.streamingAssetsPath, "Rooms/");
        var finalPath = Path.Combine(rootPath, value + ".room");

        UniRx.ObservableWWW.Get(finalPath.Contains("://") ? finalPath : "file://" + finalPath)
            .Subscribe(roomJsonData=>
            {
                RoomData roomData = JsonUtility.FromJson<RoomData>(roomJsonData);

                field.SetValue(instance, roomData);
            });
    }
}
