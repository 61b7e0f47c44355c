using UnityEngine;
using System;

[Serializable]
public class Task 
{
	
	public GameObject triger;
	public GameObject[] goalObjects;
	public bool checkout;
		
}
