/*
 * Names eight biome kinds, numbered zero to seven, as serializable enum values.
 */
using UnityEngine;
using System;

[Serializable]
public enum EBiomeTypes{Blizzard = 0,DeepSnow = 1,FrozenLakeRiver = 2,Glacier = 3,Rocky = 4,Sea = 5,Tundra = 6,Village = 7,}
