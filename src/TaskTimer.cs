/*
 * Counts down from _time seconds after RunTimer, shows the remaining time in the TextMesh with two
 * decimals, and raises TimeIsGone when it reaches zero. Every frame, running or not, it rescales
 * and moves itself toward the bottom-right corner of the main camera's view.
 */
using UnityEngine;

public class TaskTimer : MonoBehaviour
{
	[SerializeField]private float _time = 10;
	private float _currentTime;
	private bool _runing;

	public delegate void OutOfTimeEventHandler();
	public event OutOfTimeEventHandler TimeIsGone;
	
	
	// Use this for initialization
	void Start () 
	{
		SetTimerPosition();
	}
	
	// Update is called once per frame
	void Update () 
	{
		SetTimerPosition();
		if(!_runing)return;
		
		TextMesh timer = gameObject.GetComponent<TextMesh>();
		_currentTime -= Time.deltaTime;
		// Clamped to zero for display. OutOfTime clears _runing, so the event fires once per
		// RunTimer.
		if(_currentTime <= 0)
		{
			_currentTime = 0;
			OutOfTime();
		}
			
		timer.text = _currentTime.ToString("F");
	}
	
	public void RunTimer()
	{
		_currentTime = _time;
		_runing = true;
	}
	
	public void StopTimer()
	{
		_runing = false;
	}
	
	void OutOfTime()
	{
		_runing = false;
		TimeIsGone();
	}
	
	void SetTimerPosition()
	{
		// World units per pixel: orthographicSize 5 and a 1000-pixel-high screen give 0.01.
		float symbolScale = Camera.main.orthographicSize / ((float)Screen.height/2);
		gameObject.transform.localScale = new Vector3(symbolScale, symbolScale, 1);
		
		Vector3 markScale = gameObject.renderer.bounds.size;
		
		gameObject.transform.localPosition =
			new Vector3(Camera.main.pixelWidth/2 * symbolScale - markScale.x , -Camera.main.pixelHeight/2 * symbolScale + markScale.y, 1);
	}
}
