/*
 * Class-only attribute carrying a list of LanguageType values; with no arguments the params array
 * is empty.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class)]
public class LanguageAttribute : Attribute
{
    public LanguageType[] languageType;

    public LanguageAttribute(params LanguageType[] _languageType)
    {
        languageType = _languageType;
    }
}
