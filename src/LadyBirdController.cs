/*
 * Plays a fly-away animation when this object is tapped, then starts the go-up animation once
 * fly-away has finished. The two AnimateAtlas components are taken by their order, first as go-up
 * and second as fly-away. Taps are ignored while either animation runs.
 */
using UnityEngine;

[RequireComponent(typeof (AnimateAtlas))]
public class LadyBirdController : MonoBehaviour 
{
	AnimateAtlas _goUp;
	AnimateAtlas _flyAway;
	bool _flyAwayWasStarted;

	void Awake() 
	{
	}
	
	void Start() 
	{
		_goUp = GetComponents<AnimateAtlas>()[0];
		_flyAway = GetComponents<AnimateAtlas>()[1];
	}
	
	void Update()
	{
		if(_flyAwayWasStarted && !_flyAway._animateIsRun)
		{
			_flyAwayWasStarted = false;
			_goUp.RunAnimate(true);
		}
	}

	private void OnEnable()
	{
		EasyTouch.On_SimpleTap += Touched;
	}
	
	private void OnDisable()
	{
		EasyTouch.On_SimpleTap -= Touched;	
	}
	
	private void OnDestroy()
	{
		EasyTouch.On_SimpleTap -= Touched;	
	}
	void Touched(Gesture gesture)
	{
		if( gesture.pickObject == null || gesture.pickObject != gameObject) return;
		
		if(_goUp._animateIsRun || _flyAway._animateIsRun) return;

		_flyAway.RunAnimate(true);
		_flyAwayWasStarted = true;
	}
}
