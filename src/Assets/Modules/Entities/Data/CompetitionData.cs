/*
 * Serializable record of one competition: its type, equipment, end time, play attempts and result.
 */
using System;

[Serializable]
public class CompetitionData
{
	public string ID;

	public CompetitionType Type;

	public string GymEquipmentName;

	public double EndTime;

	public string RegularParticipating;

	public int PlayAttempts;

	public int PurchasedAttempts;

	public int Result;
}
