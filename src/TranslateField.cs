/*
 * Attribute whose translate flag is true whenever it is created through this constructor.
 */
using UnityEngine;
using System;

public class TranslateField : Attribute
{
    public bool translate;

    public TranslateField()
    {
        translate = true;
    }
}
