/*
 * Names three light kinds, Sirena, BackLight and FrontLight, with no behavior.
 */
using UnityEngine;

public enum LightsFormat{Sirena, BackLight, FrontLight}
