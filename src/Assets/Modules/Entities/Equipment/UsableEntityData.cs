/*
 * Serializable usage data: the time per use and a stamina change built from two CSV columns.
 */
using System;

[Serializable]
public class UsableEntityData
{
	[FromCSV(new string[] { "time per use" }, Importer = typeof(IntImporter))]
	public float UseTime;

	[FromCSV(new string[] { "stamina per use", "stamina tier" }, Importer = typeof(StaminaImporter))]
	public Stamina StaminaChange;
}
