/*
 * Loads a sprite named by the first matching cell and stores it in the field.
 */
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class SpriteImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        if (data.Count() == 0)
        {
            Debug.LogWarning(string.Format("Failed to import {0} because no data!", field.Name));
            return;
        }

        var value = data.First().Data;

        // The path is relative to a Resources folder. If no sprite is found there, null is stored.
        Sprite loaded = Resources.Load<Sprite>("RoomSprites/" + value);

        field.SetValue(instance, loaded);
    }
}
