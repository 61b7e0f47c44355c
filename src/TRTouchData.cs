/// <summary>
/// One touch sample: where, and when in seconds. A timestamp of zero means no sample.
/// </summary>
public struct TRTouchData
{
	public float x;
	public float y;
	public double timestamp;

	public void set(float x, float y, double timestamp)
	{
		this.x = x;
		this.y = y;
		this.timestamp = timestamp;
	}

	public void reset()
	{
		set(0, 0, 0);
	}
}
