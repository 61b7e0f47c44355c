using UnityEngine;

/// <summary>
/// Settings of TEScrollController, in world units and seconds. By default a touch anywhere drags the
/// node, and the node may move 10 units from the origin before it is pulled back.
/// </summary>
public class TEScrollControllerSettings
{
	public Rect cameraRect = new Rect(0, 0, 0, 0);
	public Rect boundsRect = new Rect(-10, -10, 20, 20);
	public Rect touchArea = new Rect(-1000000, -1000000, 2000000, 2000000);
	public bool horizontalLock;
	public bool verticalLock;
	public float rubberRate = 0.5f;
	public float regularSpeedDamping = 2;
	public float overBoundsAccelerationQ = 100;
	public float momentumRate = 1;
	public float speedLimit = 10;
}
