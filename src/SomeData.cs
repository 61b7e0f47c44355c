/// <summary>
/// Plain data holder with an int, a string and a float array; the array starts as null.
/// </summary>
public class SomeData
{
    public int someInt;
    public string someString;
    public float[] someArray;
}
