/*
 * Stores a gem cost taken from the first CSV entry, or 0 when the cell is not a gem price.
 */
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GemCostImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        if (data.Count() == 0)
        {
            Debug.LogWarning(string.Format("Failed to import {0} because no data!", field.Name));
            return;
        }

        var value = data.First();

        // Only a cell starting with 'g' is a gem cost: "g25" gives 25, while "300" or an empty
        // cell gives 0.
        bool gemCost = (value.Data.Length > 0 && value.Data[0] == 'g');

        int result = 0;
        if (gemCost)
        {
            string valueWithoutDiamondIcon = value.Data.Substring(1);
            result = int.Parse(valueWithoutDiamondIcon);
        }

        field.SetValue(instance, result);
    }
}
