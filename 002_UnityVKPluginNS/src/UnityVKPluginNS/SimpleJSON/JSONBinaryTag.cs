/*
 * The same seven JSON node tags, numbered 1 to 7, declared in the plugin's own SimpleJSON
 * namespace.
 */
using System;

namespace UnityVKPluginNS.SimpleJSON
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
