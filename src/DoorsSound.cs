/*
 * Toggles a tappable door between open and closed and plays the matching clip. For doors marked as
 * engine doors, it also raises static events that pass an extra volume value to any listener. Taps
 * arrive through EasyTouch.On_SimpleTap while the component is enabled. A tap counts only if it
 * picked this object and the sibling AnimateAtlas is not running.
 */
using UnityEngine;

[RequireComponent(typeof(AnimateAtlas))]
public class DoorsSound : MonoBehaviour 
{
	public delegate void EngineDoorOpenHandler(float additionalVolume);
	public delegate void EngineDoorCloseHandler(float additionalVolume);
	
	public static event EngineDoorOpenHandler OnEngineOpen;
	public static event EngineDoorCloseHandler OnEngineClose;
	
	
	[SerializeField] private AudioClip 	_openSound;
	[SerializeField] private AudioClip	_closeSound;
	[SerializeField] private bool 		_isEngineDoor;
	[SerializeField] private int 		_closeDelay = 12000;
	[SerializeField] private float		_additionalVolume = 0.3f;
	
	private bool						_isOpen;
	private AudioSource					_doorAudioSource;
	private AnimateAtlas 				_animation;
	
	private void Start()
	{
		_animation = gameObject.GetComponent<AnimateAtlas>();
		_doorAudioSource = gameObject.AddComponent<AudioSource>();
		_doorAudioSource.rolloffMode = AudioRolloffMode.Linear;
		_doorAudioSource.maxDistance = 10000f;
	}
	
	private void OnEnable()
	{
		EasyTouch.On_SimpleTap += DoorChangeState;
	}
	
	private void OnDisable()
	{
		EasyTouch.On_SimpleTap -= DoorChangeState;	
	}
	
	private void OnDestroy()
	{
		EasyTouch.On_SimpleTap -= DoorChangeState;	
	}
	
	private void DoorChangeState(Gesture gesture)
	{
		if(gesture.pickObject == gameObject && !_animation._animateIsRun)
		{
			if(_isOpen)
			{
				_doorAudioSource.clip = _closeSound;
				// Unity reads this delay as a sample count at 44.1 kHz, so the default 12000
				// starts the close sound about 0.27 s after the tap.
				_doorAudioSource.Play((ulong) _closeDelay);
				
				_isOpen = false;
				
				// Listeners get _additionalVolume on both open and close, so they can pair the two
				// calls.
				if(_isEngineDoor && OnEngineClose != null)
				{
					OnEngineClose(_additionalVolume);	
				}
			}
			else
			{
				_doorAudioSource.clip = _openSound;
				_doorAudioSource.Play();
				
				_isOpen = true;
				if(_isEngineDoor && OnEngineOpen != null)
				{
					OnEngineOpen(_additionalVolume);
				}
			}
		}
	}
}
