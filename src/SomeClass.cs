/*
 * Plain data container of public fields: arrays, jagged arrays, nested dictionaries and arrays of
 * classes. It has no behavior, and every reference field starts as null.
 */
using System.Collections.Generic;

public class SomeClass
{
    public int[] intArray;
    public string[] stringArray;
    public bool isTrue;
    public bool isFalse;
    public float floatField;
    public SomeData otherData;
    public Dictionary<string, Dictionary<string, int>> playersDict;
    public Dictionary<string, SomePlayerInfo> playersClass;
    public int[][] nestedArrays;
    public SomePlayerInfo[] someClassArray;
    public Dictionary<string, int>[] someDictArray;
}
