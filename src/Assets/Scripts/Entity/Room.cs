/*
 * Purchasable room asset filled from CSV columns. Its layout comes from the "data" column through
 * RoomDataImporter, and its purchase data comes from a nested object.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Room", menuName = "Entity/Room")]
public class Room : Entity, IPurchasable
{
    [FromCSV(new [] { "description" }, Importer = typeof(StringImporter))]
    public string Description;
    
    [FromCSV(new string[]{}, NestedObject = true)]
    public PurchasableEntityData Purchasable;

    [FromCSV(new [] { "restriction" }, Importer = typeof(EnumImporter))]
    public RoomRestriction Restriction;
    
    [FromCSV(new [] { "data" }, Importer = typeof(RoomDataImporter))]
    public RoomData RoomData;

    /// <summary>
    /// Returns the imported purchase data as stored.
    /// </summary>
    public PurchasableEntityData GetPurchasable()
    {
        return Purchasable;
    }
}
