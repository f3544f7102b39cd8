/*
 * Serializable minimum and maximum pairs for floats and integers; nothing here checks that Minimum
 * does not exceed Maximum.
 */
using System;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    [Serializable]
    public struct RangeOfFloats
    {
        public float Minimum;
        public float Maximum;
    }

    [Serializable]
    public struct RangeOfIntegers
    {
        public int Minimum;
        public int Maximum;
    }
}
