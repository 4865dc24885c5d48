/*
 * Fills an object's fields from one CSV row by reflection. Fields marked with FromCSV get the row
 * cells whose column names match, and a per-field ICSVImporter turns those cells into the value. A
 * field marked as a nested object is filled from the same whole row.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class FromCSV : Attribute
{
    public string[] ColumnNames { get { return _columnNames; } }
    public Type Importer { get; set; }
    public bool NestedObject { get; set; }

    private string[] _columnNames;

    public FromCSV(params string[] columnNames)
    {
        _columnNames = columnNames;
    }
}

public class CSVData
{
    public string ColumnName;
    public string Data;
}

public interface ICSVImporter
{
    void Import(object instance, System.Reflection.FieldInfo field, System.Collections.Generic.IEnumerable<CSVData> data);
}

public static class CSVImporter
{
    public static void Import(object instance, System.Collections.Generic.List<CSVData> row)
    {
        foreach (var field in instance.GetType().GetFields())
        {
            var fromCSV = (FromCSV)Attribute.GetCustomAttribute(field, typeof(FromCSV));
            if (fromCSV == null)
                continue;

            // A nested field reuses its current value, or gets a new default instance, and is
            // filled from the whole row before it is written back.
            if (fromCSV.NestedObject)
            {
                var nested = field.GetValue(instance) ?? Activator.CreateInstance(field.FieldType);
                Import(nested, row);
                field.SetValue(instance, nested);
                continue;
            }

            var importer = (ICSVImporter)Activator.CreateInstance(fromCSV.Importer);
            // A new importer is created for each field, and it only gets the cells whose
            // ColumnName is listed in the attribute.
            importer.Import(instance, field, row.FindAll(d => Array.IndexOf(fromCSV.ColumnNames, d.ColumnName) >= 0));
        }
    }
}
