/*
 * Build-wide settings asset holding feature toggles, autosave and cloud-save cadence, and
 * reconnect timings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Build", menuName = "Settings/Build")]
public class BuildSettings : GymWorld.Settings
{
    public bool Quests = true;
    public bool FPSCounter = true;
    public bool EnabledTimeController = true;
    public float AutosaveEveryInSeconds = 30f;
    public int CloudSaveEverySave = 4;
    public int ImportantAutosaveAfterLevel = 10;
    /// <summary>
    /// In seconds; resuming after a pause strictly longer than this reloads the startup scene.
    /// </summary>
    public float ReconnectIfMoreThanSecondsBetweenAppSuspends = 300f;
    public float ReconnectCounterOnStartup = 15f;
    public MoneyHackSettings MoneyHack;

    [System.Serializable]
    public class MoneyHackSettings
    {
        public bool Enabled;
    }
}
