/*
 * Builds a Stamina value from two named columns of the row: the amount used per use and a tier
 * counted from 1.
 */
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class StaminaImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        if (data.Count() == 0)
        {
            Debug.LogWarning(string.Format("Failed to import {0} because no data!", field.Name));
            return;
        }

        // First throws if either column is missing; tier 2 maps to StaminaType value 1.
        var staminaDelta = int.Parse(data.First(d => d.ColumnName == "stamina per use").Data);
        var staminaTier = int.Parse(data.First(d => d.ColumnName == "stamina tier").Data);

        var staminaType = (StaminaType)(staminaTier - 1);

        var result = new Stamina(staminaDelta, staminaType);
        field.SetValue(instance, result);
    }
}
