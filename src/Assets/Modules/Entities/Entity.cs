/*
 * Base ScriptableObject entity whose name comes from the CSV name column.
 */
using UnityEngine;

public class Entity : ScriptableObject
{
	[FromCSV(new string[] { "name" }, Importer = typeof(StringImporter))]
	public string Name;

	public virtual string GetName()
	{
		return Name;
	}

	public virtual string GetDisplayName()
	{
		return Name;
	}
}
