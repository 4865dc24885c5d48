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

        var StaminaDelta = int.Parse(data.First(d => d.ColumnName == "stamina per use").Data);
        var StaminaTier = int.Parse(data.First(d => d.ColumnName == "stamina tier").Data);

        var TypeToEnum = (StaminaType)(StaminaTier - 1);

        var Result = new Stamina((int)StaminaDelta, TypeToEnum);
        field.SetValue(instance, Result);
    }
}
