/*
 * Places a named entity at a 2D position with a rotation. JsonProperty gives Json.NET the short
 * keys P, R and N.
 */
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class PositionEntityTuple
{
    [JsonProperty("P")]
    public Vector2 Position;
    [JsonProperty("R")]
    public Quaternion Rotation;
    [JsonProperty("N")]
    public string Name;

    public PositionEntityTuple(Vector2 position, Quaternion rotation, string name)
    {
        Position = position;
        Rotation = rotation;
        Name = name;
    }
}
