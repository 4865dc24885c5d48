/*
 * Stores a coin cost as an int taken from the first matching cell. A cell starting with 'g' is a
 * gem cost and stores 0 instead.
 */
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

public class CoinCostImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        if (data.Count() == 0)
        {
            Debug.LogWarning(string.Format("Failed to import {0} because no data!", field.Name));
            return;
        }

        var value = data.First();

        // For example "g50" stores 0 and "120" stores 120.
        bool gemCost = (value.Data[0] == 'g');

        int result = 0;
        if (!gemCost)
        {
            result = int.Parse(value.Data);
        }

        field.SetValue(instance, result);
    }
}
