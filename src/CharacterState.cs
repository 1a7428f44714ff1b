/*
 * Lists a character's movement states, with fixed integer values starting from zero.
 */
using UnityEngine;
using System;

[Serializable]
public enum CharacterState{Idle = 0,Walking = 1,Trotting = 2,Running = 3,Jumping = 4,}
