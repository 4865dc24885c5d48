/*
 * Furniture equipment with a flavour imported from a numeric CSV column and a retention chance.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Furniture", menuName = "Entity/Furniture")]
public class Furniture : Equipment
{
	[FromCSV(new string[] { "flavor" }, Importer = typeof(EnumFromNumImporter))]
	public FurnitureFlavors Flavour;

	[FromCSV(new string[] { "retention" }, Importer = typeof(IntImporter))]
	public int RetentionChance;
}
