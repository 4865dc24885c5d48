/*
 * Sets an enum field from the first matching cell, parsed ignoring case after all whitespace is
 * removed.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class EnumImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        if ( data.Count() == 0 )
        {
            // A Sex field with no data is skipped without a warning.
            if ( field.Name == "Sex" )
            {
                return;
            }
            
            Debug.LogWarning(string.Format("Failed to import {0} because no data!", field.Name));
            return;
        }
        
        var value = data.First().Data;

        // For example "Light Blue" becomes "LightBlue" before parsing.
        value = Regex.Replace(value, @"\s+", string.Empty);

        var result = Enum.Parse(field.FieldType, value, true);

        field.SetValue(instance, result);
    }
}
