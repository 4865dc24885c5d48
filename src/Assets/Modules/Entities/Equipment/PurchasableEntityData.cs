/*
 * Serializable purchase data for an entity: its unlock level, coin and gem prices, and image.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class PurchasableEntityData
{
	[FromCSV(new string[] { "level unlocked" }, Importer = typeof(IntImporter))]
	public int LevelUnlocked;

	/// <summary>
	/// Keeps values saved under the old field name Cost; GemsCost reads the same column.
	/// </summary>
	[FormerlySerializedAs("Cost")]
	[FromCSV(new string[] { "cost to buy" }, Importer = typeof(CoinCostImporter))]
	public int CoinsCost;

	[FromCSV(new string[] { "cost to buy" }, Importer = typeof(GemCostImporter))]
	public int GemsCost;

	public Sprite Image;
}
