using UnityEngine;

using System.Collections;

/// <summary>
/// Implementation animations.
/// </summary>
[AddComponentMenu("Sprites/AnimateAtlas")]
[RequireComponent(typeof(AtlasSprite))]
[RequireComponent(typeof(AtlasSprite))]
public class AnimateAtlas : MonoBehaviour {
    public float                Speed;	                // speed change frame
    /// <summary>
    /// When set, this is a string.Format pattern with {0} for the frame number. When empty, frames
    /// are taken from frameNames by 1-based index.
    /// </summary>
    public string               FrameTemplate = "";     // if frames are numbered
    public int                  firstFrame;				        
    public int                  lastFrame;
    public bool                 playAutomatically;      // start animate ever
    public bool                 repeat4ver;             // repeat animate
    public bool                 ping_pong;              // forward - backward
    public bool                 runTouch;               // start after touch
    private bool                _isUp;		            // state animation

    [HideInInspector]    
	public bool       _animateIsRun;                    // flag end animation
    private bool       _oneAnimate;                      // after was played animation once    
    private int          _currentFrame;                  // current frame

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake () {
        Application.targetFrameRate = 60;        
        _animateIsRun = false;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start () {        
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update() 
    {   
    // animate
        if (playAutomatically && repeat4ver && !_animateIsRun) 
        {
            if (ping_pong)
            {
                if (!_isUp)
                {
                    // In repeating ping-pong, directions alternate between runs. Without
                    // ping-pong, every run goes from first to last.
                    StartCoroutine(StartAnimation(firstFrame, lastFrame));
                    _isUp = !_isUp;
                }
                else
                {
                    StartCoroutine(StartAnimation(lastFrame, firstFrame));
                    _isUp = !_isUp;
                } 
            }
            else
            {
                StartCoroutine(StartAnimation(firstFrame, lastFrame)); 
            }
        }

        // A single play ignores ping_pong and runs once forward. It does not check _animateIsRun.
        if (playAutomatically && !repeat4ver && !_oneAnimate)
        {
            StartCoroutine(StartAnimation(firstFrame, lastFrame));
            _oneAnimate = true;
        }
    }   

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {                  
        // Subscription depends on runTouch at enable time. Changing runTouch while enabled leaves
        // the unsubscribe unmatched.
        if (runTouch) EasyTouch.On_SimpleTap += GoAnim;        
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
    {
        if (runTouch) EasyTouch.On_SimpleTap -= GoAnim;        
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        if (runTouch) EasyTouch.On_SimpleTap -= GoAnim;        
    }
    
    /// <summary>
    /// Events to objects on simple tap.
    /// </summary>
    /// <param name="gesture">Gesture.</param>    
    private void GoAnim(Gesture gesture = null)
    {
        // Expects a real gesture. Calling without one dereferences null.
        if (gesture.pickObject != null) 
        {
            if (gesture.pickObject.name == gameObject.name && !_animateIsRun && runTouch)
            {
                if (!_isUp)
                {
                    StartCoroutine(StartAnimation(firstFrame, lastFrame));
                    _isUp = !_isUp;
                }
                else
                {
                    StartCoroutine(StartAnimation(lastFrame, firstFrame));
                    _isUp = !_isUp;
                }
            }
        }
    }
		
    /// <summary>
    /// Set current frame.
    /// </summary>
    public void SetFrame(int numb_frame) {
        string frameId;

        if (FrameTemplate != "")
            frameId = string.Format(FrameTemplate, numb_frame);
        else
            frameId = GetComponent<AtlasSprite>().frameNames[numb_frame - 1];
            
            gameObject.GetComponent<AtlasSprite>().SetFrame(frameId);            
    }

    /// <summary>
    /// Start animation.
    /// </summary>
	public IEnumerator StartAnimation(int indexStart, int indexEnd) {
        _animateIsRun = true;

		// Both ends are inclusive. When start equals end, the else branch shows that single frame
		// once.
		if (indexStart < indexEnd)
		{
			// counter frames                        
			for (int i = indexStart; i <= indexEnd; i++) {
				
				SetFrame (i);
				yield return new WaitForSeconds (Speed);
			}
		}
		else
		{
			// counter frames                        
			for (int i = indexStart; i >= indexEnd; i--) {
				
				SetFrame (i);
				yield return new WaitForSeconds (Speed);
			}
		}
        // Cleared only when the loop completes. Stopping the coroutine early leaves the flag set
        // and blocks further starts.
        _animateIsRun = false;
    }

    /// <summary>
    /// if we load Prafbe, we need call funcyion with animate
    /// </summary>

    public void RunAnimate(bool isForward = true)
    {
        if (!_animateIsRun)
        {
            if (isForward)
                StartCoroutine(StartAnimation(firstFrame, lastFrame));
            else
                StartCoroutine(StartAnimation(lastFrame, firstFrame));
        }
    }
}
