/*
 * Drag-scrolls the GameObject it sits on, with flick momentum and rubber-band edges. A touch that
 * starts inside touchArea sets touching. Drags then move the node by the finger's world-space
 * delta. An axis already past bounds moves only by rubberRate. Touch up turns the last two samples
 * into a speed, clamped to speedLimit. Update damps that speed, adds a spring pull back toward
 * bounds and moves the node by it while no finger is down. The handlers share touching, speed and
 * the two touch samples.
 */
using UnityEngine;
using System;

public class TEScrollController : MonoBehaviour {

	/// <summary>
	/// Every tuning value comes from here: rects, axis locks, rates, damping and limits.
	/// </summary>
	protected TEScrollControllerSettings m_settings;
	protected GameObject m_node;
	protected bool touching;
	protected Vector2 justMoved;
	protected Vector2 speed;
	/// <summary>
	/// Latest drag sample; the field below holds the one before it, which touch up measures the
	/// release speed against.
	/// </summary>
	protected TRTouchData prevTouchData;
	protected TRTouchData prevPrevTouchData;
	private double _timeStomp;

	//0-get
	protected virtual Vector2 getOverBounds(){
		// Each value is the distance from a camera edge to the matching content edge. Example:
		// cameraRect.x 0, node x 5, boundsRect.x 0 gives l = -5, so res.x = 5 and Update pushes
		// speed left.
		double l=m_settings.cameraRect.x - m_node.transform.position.x - m_settings.boundsRect.x;
		double b=m_settings.cameraRect.y - m_node.transform.position.y - m_settings.boundsRect.y;
		double r=m_settings.cameraRect.x+m_settings.cameraRect.width - m_node.transform.position.x - (m_settings.boundsRect.x+m_settings.boundsRect.width);
		double t=m_settings.cameraRect.y+m_settings.cameraRect.height - m_node.transform.position.y - (m_settings.boundsRect.y+m_settings.boundsRect.height);
		
		
		Vector2 res = new Vector2(0,0);
		// If both sides of an axis show a gap, only the left or bottom one is reported.
		if(l<0){
			res.x = (float)(-l);
		}else if(r>0){
			res.x = (float)(-r);
		}
		if(b<0){
			res.y = (float)(-b);
		}else if(t>0){
			res.y = (float)(-t);
		}
		return res;
	}
	/// <summary>
	/// Empty hook run at every touch start, for subclasses to override.
	/// </summary>
	protected virtual void clearOverBounds(){

	}
	/// <summary>
	/// Locked axes are zeroed, and z is kept so the node's depth never changes.
	/// </summary>
	protected virtual void hardScrollBy(Vector2 point){
		if(m_settings.horizontalLock)point.x=0;
		if(m_settings.verticalLock)point.y=0;
		m_node.transform.position = new Vector3(m_node.transform.position.x+point.x, m_node.transform.position.y+point.y, m_node.transform.position.z);
	}
	protected virtual void rubberScrollBy(Vector2 point){
		if(m_settings.horizontalLock)point.x=0;
		if(m_settings.verticalLock)point.y=0;
		// With rubberRate 0.5, a 10-unit finger move shifts the node 5 units.
		hardScrollBy(new Vector2(point.x*m_settings.rubberRate, point.y*m_settings.rubberRate));
	}

	//cycles
	//0-start
	void Start () {

		m_node = this.gameObject;
		m_settings = new TEScrollControllerSettings();
	}
	
	//1-update
	void Update () {
		Debug.Log(speed);
		Debug.Log(m_settings);
		Debug.Log(m_node);
		// Exponential damping: damping 2 and deltaTime 0.016 scale speed by 0.968 per frame.
		speed.x -=  ( speed.x * m_settings.regularSpeedDamping) * Time.deltaTime;
		speed.y -=  ( speed.y * m_settings.regularSpeedDamping) * Time.deltaTime;
		Vector2 overBounds = getOverBounds();
		// Spring back: overBounds.x 5, Q 10 and deltaTime 0.02 take 1 off speed.x. The 0.72 factor
		// then damps it every frame the node stays out.
		if(overBounds.x!=0){
			speed.x+=-overBounds.x * m_settings.overBoundsAccelerationQ * Time.deltaTime;
			speed.x*=0.719999f;
		}
		if(overBounds.y!=0){
			speed.y+=-overBounds.y * m_settings.overBoundsAccelerationQ * Time.deltaTime;
			speed.y*=0.719999f;
		}
		// While a finger is down, the drag handler moves the node directly and momentum is not
		// applied.
		if(touching){
			justMoved = new Vector2(0,0);
		}else{
			hardScrollBy(new Vector2(speed.x*(Time.deltaTime), speed.y*(Time.deltaTime)));
		}
	}
	//0-enable
	void OnEnable() {
		// Removed again in both OnDisable and OnDestroy. Removing a handler that is not subscribed
		// does nothing to a C# event.
		EasyTouch.On_TouchStart += HandleEasyTouchOn_TouchStart;
		EasyTouch.On_TouchUp += HandleEasyTouchOn_TouchUp;
		EasyTouch.On_Drag += HandleEasyTouchOn_Drag;
	}

	//1-touch drag
	void HandleEasyTouchOn_Drag (Gesture gesture)
	{
		// Only a finger that went down in touchArea drags.
		if(!touching) return;
		Vector2 curTouch = gesture.GetTouchToWordlPoint(0);
		// Handled per axis: an axis inside bounds follows the finger 1:1, and an axis outside it
		// gets the rubber rate.
		if(getOverBounds().x == 0 && getOverBounds().y == 0){
			hardScrollBy(new Vector2(curTouch.x-prevTouchData.x, curTouch.y-prevTouchData.y));
		}else if(getOverBounds().x == 0){
			hardScrollBy(new Vector2(curTouch.x-prevTouchData.x, 0));
			rubberScrollBy(new Vector2(0, curTouch.y-prevTouchData.y));
		}else if(getOverBounds().y == 0){
			hardScrollBy(new Vector2(0, curTouch.y-prevTouchData.y));
			rubberScrollBy(new Vector2(curTouch.x-prevTouchData.x, 0));
		}else{
			rubberScrollBy(new Vector2(curTouch.x-prevTouchData.x, curTouch.y-prevTouchData.y));
		}
		// The stamp is the clock in seconds, so a time gap across a minute stays right.
		double ts = System.DateTime.Now.Ticks/(double)System.TimeSpan.TicksPerSecond;
		// The samples shift so touch up can measure over the last two drag steps.
		prevPrevTouchData = prevTouchData;
		prevTouchData.set(curTouch.x,curTouch.y,ts);
	}
	//2-up
	void HandleEasyTouchOn_TouchUp (Gesture gesture)
	{
		Vector3 curTouch = gesture.GetTouchToWordlPoint(0);

		double ts = System.DateTime.Now.Ticks/(double)System.TimeSpan.TicksPerSecond;
		// A 3-unit move since the older sample, over 0.1 s with momentumRate 1, gives 30 units/s.
		// A zero timestamp on the older sample gives zero speed.
		speed.x = (prevPrevTouchData.timestamp==0?0:(float)((curTouch.x-prevPrevTouchData.x)/(ts-prevPrevTouchData.timestamp)*m_settings.momentumRate));
		speed.y = prevPrevTouchData.timestamp==0?0:(float)((curTouch.y-prevPrevTouchData.y)/(ts-prevPrevTouchData.timestamp)*m_settings.momentumRate);
		 
		// Each axis is clamped on its own to ±speedLimit.
		if(speed.x>m_settings.speedLimit){
			speed.x = m_settings.speedLimit;
		}else if(speed.x<-m_settings.speedLimit){
			speed.x = -m_settings.speedLimit;
		}
		if(speed.y>m_settings.speedLimit){
			speed.y = m_settings.speedLimit;
		}else if(speed.y<-m_settings.speedLimit){
			speed.y = -m_settings.speedLimit;
		}

		// Both samples are cleared so the next gesture starts with no old data.
		prevTouchData.reset();
		prevPrevTouchData.reset();
		touching = false;
	}
	//3-down
	void HandleEasyTouchOn_TouchStart (Gesture gesture)
	{
		Vector3 curTouch = gesture.GetTouchToWordlPoint(0);
		clearOverBounds();
		// A touch outside touchArea leaves touching false, so drags are ignored.
		if(m_settings.touchArea.Contains(curTouch)){
			double ts = System.DateTime.Now.Ticks/(double)System.TimeSpan.TicksPerSecond;
			// Zeroing speed stops any coasting at once. Clearing the older sample keeps the
			// release speed to this gesture's samples.
			prevPrevTouchData.reset();
			prevTouchData.set(curTouch.x, curTouch.y, ts);
			speed = new Vector2(0,0);
			touching=true;
		}
	}
	//99-disable - now work only if OnDisable is calling, watch your code!!!
	void OnDisable() {
		EasyTouch.On_TouchStart -= HandleEasyTouchOn_TouchStart;
		EasyTouch.On_TouchUp -= HandleEasyTouchOn_TouchUp;
		EasyTouch.On_Drag -= HandleEasyTouchOn_Drag;
	}
	//99-destroy
	void OnDestroy () {
		EasyTouch.On_TouchStart -= HandleEasyTouchOn_TouchStart;
		EasyTouch.On_TouchUp -= HandleEasyTouchOn_TouchUp;
		EasyTouch.On_Drag -= HandleEasyTouchOn_Drag;
	}
}
