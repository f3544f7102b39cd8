/*
 * ScriptableObject asset holding one array of dependency name strings.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetBundleMainfest : ScriptableObject
{
    public string[] dependencies;
}
