/*
 * One floor's placed entities, plus coins and crowns to collect. The size argument only sets the
 * entity list's capacity, and the list starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RoomFloor
{
    public List<PositionEntityTuple> Entities;
    public List<ToCollect> CoinsToCollect;
    public List<ToCollect> CrownsToCollect;
    
    public RoomFloor(int size)
    {
        Entities = new List<PositionEntityTuple>(size);
        CoinsToCollect = new List<ToCollect>();
        CrownsToCollect = new List<ToCollect>();
    }
}
