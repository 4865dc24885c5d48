/*
 * Unity property attribute that stores the Type passed to its constructor in propType.
 */
using System;
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
    public Type propType;

    public EnumFlagsAttribute(Type aType)
    {
        propType = aType;
    }
}
