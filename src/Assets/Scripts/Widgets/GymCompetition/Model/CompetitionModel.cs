/*
 * Read-only description of one competition entry, set once through the constructor; the remaining
 * time is passed as an observable stream rather than as a fixed value.
 */
using UniRx;
using System;

namespace TournamentWindow
{
    public class CompetitionModel
    {
        public CompetitionModel(CompetitionType competitionType, StatName statName, IObservable<double> timeRemainingStream, string equipmentName, string regularName, bool hasEquipment, int result)
        {
            Type = competitionType;
            Stat = statName;
            RemainingTime = timeRemainingStream;
            EquipmentName = equipmentName;
            HasEquipment = hasEquipment;
            RegularName = regularName;
            Result = result;
        }

        public StatName Stat { get; private set; }
        public CompetitionType Type { get; private set; }
        public IObservable<double> RemainingTime { get; private set; }
        public string EquipmentName { get; private set; }
        /// <summary>
        /// Derived rather than stored: passing null for regularName makes this false, and any
        /// non-null name makes it true.
        /// </summary>
        public bool HasRegularCompeting { get { return RegularName != null; } }
        public bool HasEquipment { get; private set; }
        public string RegularName { get; private set; }
        public int Result { get; private set; }
    }
}
