/*
 * Loads game configuration: ScriptableObject settings from Resources by type name, and entity
 * tables from CSV text assets whose rows become typed objects. Both are cached on first use, per
 * type and per table name, so repeated calls return the same instances. Each CSV row is paired
 * cell by cell with the header row and passed to CSVImporter. Physical entities then get prefab,
 * collision, animation and floor type fields through dedicated importers, and purchasables get an
 * icon looked up by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Csv;
using UniRx;
using UnityEngine;

public class SettingsService : ISettingsService
{
    private const string SettingsPath = "Settings/";
    private const string CSVPath = "Data/CSV/";
    private const string EvolvablesPath = "Entities/Evolvables";

    private readonly Dictionary<Type, GymWorld.Settings> _settings = new Dictionary<Type, GymWorld.Settings>();
    private readonly Dictionary<string, object> _entities = new Dictionary<string, object>();
    private Evolvable[] _evolvables;

    public T Load<T>() where T : GymWorld.Settings
    {
        GymWorld.Settings settings;
        // The asset must sit at Settings/<type name>. It is cached before Init runs, so a settings
        // Init that loads its own type gets the cached object instead of recursing.
        if (!_settings.TryGetValue(typeof(T), out settings))
        {
            settings = Resources.Load<T>(SettingsPath + typeof(T).Name);
            _settings[typeof(T)] = settings;
            settings.Init(this);
        }
        return (T)settings;
    }

    public List<List<CSVData>> LoadDataList(string path)
    {
        var result = new List<List<CSVData>>();
        var header = new List<string>();
        var columns = new List<string>();

        // Empty lines are skipped, and the first row read is the header.
        using (var reader = new CsvFileReader(new StringReader(Resources.Load<TextAsset>(path).text), EmptyLineBehavior.Ignore))
        {
            reader.ReadRow(header);
            while (reader.ReadRow(columns))
                result.Add(header.Zip(columns, (name, data) => new CSVData { ColumnName = name, Data = data }).ToList());
        }
        return result;
    }

    public Floor[] GetFloorTiles() { return GetEntities<Floor>("Floors").ToArray(); }
    public List<GymEquipment> GetGymEquipment() { return GetEntities<GymEquipment>("GymEquipment"); }
    public List<Furniture> GetFurniture() { return GetEntities<Furniture>("Furniture"); }
    public List<Decoration> GetDecorations() { return GetEntities<Decoration>("Decorations"); }
    public List<Room> GetRooms() { return GetEntities<Room>("Rooms"); }
    public List<HeadhunterLevelData> GetHeadhunterData() { return GetEntities<HeadhunterLevelData>("Headhunter"); }
    public List<RegularShopAttractOption> GetRegularsData() { return GetEntities<RegularShopAttractOption>("Regulars"); }
    public List<StaffData> GetStaffData() { return GetEntities<StaffData>("Staff"); }
    public List<DailyQuestRewardData> GetDailyQuestRewards() { return GetEntities<DailyQuestRewardData>("DailyQuestRewards"); }
    public List<AscensionLevelData> GetAscensionLevels() { return GetEntities<AscensionLevelData>("AscensionLevels"); }

    public Evolvable[] GetAllEvolvables()
    {
        // The evolvables are loaded once and the same array is returned after that.
        return _evolvables ?? (_evolvables = Resources.LoadAll<Evolvable>(EvolvablesPath));
    }

    public IEnumerable<PhysicalEntity> GetAllPhysicalGameEntities()
    {
        return GetFloorTiles().Cast<PhysicalEntity>().Concat(GetGymEquipment()).Concat(GetFurniture()).Concat(GetDecorations());
    }

    public IEnumerable<Entity> GetAllGameEntities()
    {
        return GetAllPhysicalGameEntities().Cast<Entity>();
    }

    public Dictionary<string, List<string>> GetNamesDB()
    {
        // Cells from all rows are grouped by their column header, giving each column a list of its
        // values in row order.
        return LoadDataList(CSVPath + "Names").SelectMany(row => row)
            .GroupBy(d => d.ColumnName)
            .ToDictionary(g => g.Key, g => g.Select(d => d.Data).ToList());
    }

    public Dictionary<StatName, MinigameSettings> GetAllMinigameSettings()
    {
        return new Dictionary<StatName, MinigameSettings>
        {
            { StatName.Strength, Load<MinigameStrengthSettings>() },
            { StatName.Speed, Load<MinigameSpeedSettings>() },
            { StatName.Beauty, Load<MinigameBeautySettings>() }
        };
    }

    public IObservable<RoomData> GetMinigameRoomData(string minigameRoom)
    {
        string path = Path.Combine(Application.streamingAssetsPath, "Rooms");
        path = Path.Combine(path, minigameRoom + ".room");
        return ObservableWWW.Get(path.Contains("://") ? path : "file://" + path).Select(roomJsonData => JsonUtility.FromJson<RoomData>(roomJsonData));
    }

    private List<T> GetEntities<T>(string table)
    {
        object entities;
        if (!_entities.TryGetValue(table, out entities))
        {
            // Cached by table name as a List<T>, so each table name must always be requested with
            // the same T, or the cast below fails.
            entities = LoadDataList(CSVPath + table).Select(row => (T)CreateEntity(typeof(T), row)).ToList();
            _entities[table] = entities;
        }
        return (List<T>)entities;
    }

    private static object CreateEntity(Type type, List<CSVData> row)
    {
        // ScriptableObject types must be made through CreateInstance, and any other type needs a
        // public parameterless constructor.
        object instance = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type);
        CSVImporter.Import(instance, row);

        var entity = instance as Entity;
        if (entity != null)
            entity.name = entity.Name;

        // Physical entities read these fields from named CSV columns through type-specific
        // importers; for example, the "collision" column feeds CollisionMatrix.
        if (instance is PhysicalEntity)
        {
            ImportField(instance, "Prefab", new PrefabImporter(), row, "prefab");
            ImportField(instance, "VisualPrefab", new PrefabImporter(), row, "visual prefab");
            ImportField(instance, "CollisionMatrix", new CollisionMatrixImporter(), row, "collision");
            ImportField(instance, "AnimationTrigger", new StringImporter(), row, "animation");
            ImportField(instance, "FloorType", new EnumImporter(), row, "floor type");
        }
        // Icons load from Icons/<entity name> in Resources.
        var purchasable = (entity as IPurchasable)?.GetPurchasable();
        if (purchasable != null)
            purchasable.Image = Resources.Load<Sprite>("Icons/" + entity.Name);
        return instance;
    }

    private static void ImportField(object instance, string fieldName, ICSVImporter importer, List<CSVData> row, string column)
    {
        // Fields are looked up by public name, and a type without one is skipped. Every cell from
        // the matching column goes to the importer.
        var field = instance.GetType().GetField(fieldName);
        if (field != null)
            importer.Import(instance, field, row.FindAll(d => d.ColumnName == column));
    }
}
