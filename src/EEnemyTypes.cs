/*
 * Names nine enemy animal kinds; None takes zero, the enum's default value.
 */
using UnityEngine;
using System;

[Serializable]
public enum EEnemyTypes{None = 0,Bear = 1,Fox = 2,Leopard = 3,Moose = 4,Penguin = 5,Seal = 6,Walrus = 7,Wolf = 8,Yak = 9,}
