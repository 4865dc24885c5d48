/*
 * Read access to game settings: typed lists and arrays for world entities, rooms, headhunter,
 * regular, staff, quest reward and ascension data. It also offers generic loading of a settings
 * type and of CSV rows by path.
 */
using System;
using System.Collections.Generic;
using UniRx;

public interface ISettingsService : IService
{
    Floor[] GetFloorTiles();
    List<GymEquipment> GetGymEquipment();
    List<Furniture> GetFurniture();
    List<Decoration> GetDecorations();
    Evolvable[] GetAllEvolvables();
    List<Room> GetRooms();
    List<HeadhunterLevelData> GetHeadhunterData();
    List<RegularShopAttractOption> GetRegularsData();
    List<StaffData> GetStaffData();
    IEnumerable<Entity> GetAllGameEntities();
    IEnumerable<PhysicalEntity> GetAllPhysicalGameEntities();
    /// <summary>
    /// T must derive from GymWorld.Settings.
    /// </summary>
    T Load<T>() where T : GymWorld.Settings;
    /// <summary>
    /// Returns rows as a list of lists of CSVData.
    /// </summary>
    List<List<CSVData>> LoadDataList(string path);
    Dictionary<string, List<string>> GetNamesDB();
    Dictionary<StatName, MinigameSettings> GetAllMinigameSettings();
    /// <summary>
    /// Room data arrives as a stream, unlike the other getters, which return their result directly.
    /// </summary>
    IObservable<RoomData> GetMinigameRoomData(string minigameRoom);
    List<DailyQuestRewardData> GetDailyQuestRewards();
    List<AscensionLevelData> GetAscensionLevels();
}
