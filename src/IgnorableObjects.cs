/*
 * Holds two colliders as a serializable pair that Unity can show in fields.
 */
using UnityEngine;
using System;

[Serializable]
public class IgnorableObjects{
    public Collider FirstObj;
    public Collider SecondObj;
}
