/*
 * Holds a car's name, scene name and flat list of frame names.
 */
using UnityEngine;

using System.Collections.Generic;

//xml структура машинок
public struct Icons{
	public string name;
	public List<string> frames;
	public string nameScene;
}
