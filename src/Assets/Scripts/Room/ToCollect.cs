/*
 * Serializable pair of a 2D position and an integer amount.
 */
using UnityEngine;

[System.Serializable]
public class ToCollect
{
    public Vector2 Position;
    public int Amount;

    public ToCollect(Vector2 position, int amount)
    {
        Position = position;
        Amount = amount;
    }
}
