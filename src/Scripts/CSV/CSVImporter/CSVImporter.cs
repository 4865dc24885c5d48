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
