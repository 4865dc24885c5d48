/*
 * Six jewel types; Max comes last, so its value, 6, equals their count.
 */
using GymWorld;
using UnityEngine;

namespace Minigames
{
    public enum JewelColor
    {
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        Type6,
        Max
    }
}
