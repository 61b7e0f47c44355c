/*
 * Plays frame animations from a sprite-sheet texture by moving the material's texture offset one
 * cell at a time. Start turns the percent fields into a cell size, scales the object and the
 * texture to one cell, and shows frame 1. After that, Update drives automatic playback, a
 * two-frame backlight that reacts to leftward movement, and a looping siren. EasyTouch taps and
 * RunAnimate start the same StartUpAnimation and StartDownAnimation coroutines. These paths share
 * _animateIsRun, _isUp and _currentFrame, and each starter checks _animateIsRun so no new
 * coroutine begins while one is playing.
 */
using UnityEngine;

using System.Collections;

/// <summary>
/// Implementation animations.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

public class Animate : Physics2dSprite {
    /// <summary>
    /// The code uses rowCount as the number of rows and columnCount as cells per row; frames are
    /// numbered from 1, left to right, top row first, so frame = (row - 1) * columnCount + column.
    /// </summary>
    public int       rowCount;      // amount frames in row
    public int       columnCount;   // amount frames in column

    /// <summary>
    /// Percent of the texture's width and height taken by one cell; Start turns these into pixels.
    /// </summary>
    [SerializeField]
    private float _widthFrameInPercents;    // weight one frame in % from texture 
    [SerializeField]
    private float _heightFrameInPercents;   // height one frame in % from texture    
   
    private float widthFrameInPix;    // weight one frame in pix from texture 
    private float heightFrameInPix;   // height one frame in pix from texture 

    /// <summary>
    /// FirstFrame and LastFrame hold 1-based column (X) and row (Y) positions that bound
    /// StartUpAnimation; LastFrameX also sets the siren's last frame and where StartDownAnimation
    /// begins waiting.
    /// </summary>
    [SerializeField]
    public int            FirstFrameX = 1;
    [SerializeField]
	public int            FirstFrameY = 1;				
    [SerializeField]
	public int            LastFrameX = 1;
    [SerializeField]
	public int            LastFrameY = 1;
    /// <summary>
    /// Seconds between frames, used both for WaitForSeconds and for the siren timer.
    /// </summary>
    public float       Speed;	                     // speed change frame
    public bool       playAutomatically;            // start animate ever
    public bool       repeat4ver;                    // repeat animate
    public bool       ping_pong;                     // forward - backward
    public bool       runTouch;                      // start after touch
    public bool       backLight;                     // if back anims
    public bool       sirena;                        // animation siren, maximum last 2 frame
    private bool _goSirena;

    private bool       _isUp = false;	             // state animation
    private float        _widthTexture;               // width texture
    private float        _heightTexture;              // height texture

    [HideInInspector]    
	public bool       _animateIsRun;                 // flag end animation
    private bool       _oneAnimate;                   // after was played animation once    
    private int          _currentFrame;               // current frame
    private Vector3    _prevPos;                      // previous position object 

    /// <summary>
    /// Time gathered since the siren last changed frame.
    /// </summary>
    private float _time;

    /// <summary>
    /// Awake this instance.
    /// </summary>

    void Awake () {
        // This frame-rate cap applies to the whole application, not just this object.
        Application.targetFrameRate = 60;
        base.Awake();    
        _animateIsRun = false;			
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start () {
        
		Init();       
        
        // size one texture in pix
        _widthTexture = renderer.sharedMaterial.mainTexture.width;
        _heightTexture = renderer.sharedMaterial.mainTexture.height;    
                
        // size animation frame in pix        
        widthFrameInPix = _widthTexture * _widthFrameInPercents / 100;     
        heightFrameInPix = _heightTexture * _heightFrameInPercents / 100;

        // Example: a 512 px wide texture with 25% cells gives 128 px frames and an x scale of 1 /
        // (512 / 128) = 0.25, the same as percent / 100.
        gameObject.transform.localScale = new Vector3
        {
            x = 1/(_widthTexture/widthFrameInPix),
            y = 1/(_heightTexture/heightFrameInPix),
            z = 1
        };

	    _oneAnimate = false;

        //  Set First Frame
        SetFrame(1);

        // Seeding _prevPos here keeps the first CheckBackLight from comparing against the origin.
        _prevPos = gameObject.transform.position;

        _time = 0f;
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update() {

        CheckBackLight();   
   
    // animate
        if (playAutomatically)
        {

            // StartCoroutine runs a coroutine up to its first yield at once, so _animateIsRun is
            // already true after this call and later Updates wait until the run ends; with repeat
            // and ping-pong the direction flips on each restart.
            if (repeat4ver && ping_pong && !_animateIsRun)
            {
                if (!_isUp)
                {
                    StartCoroutine(StartUpAnimation(_widthTexture / widthFrameInPix, _heightTexture / heightFrameInPix));
                    _isUp = !_isUp;
                }
                else
                {
                    StartCoroutine(StartDownAnimation(_widthTexture / widthFrameInPix, _heightTexture / heightFrameInPix));
                    _isUp = !_isUp;
                }
            }

            // Repeat without ping-pong replays the forward sequence each time the previous run
            // ends.
            if (repeat4ver && !ping_pong && !_animateIsRun)
            {
                StartCoroutine(StartUpAnimation(_widthTexture / widthFrameInPix, _heightTexture / heightFrameInPix));
            }

            // Ping-pong played once goes forward, then backward, then sets _oneAnimate so nothing
            // restarts.
            if (!repeat4ver && ping_pong && !_animateIsRun && !_oneAnimate)
            {
                if (!_isUp)
                {
                    StartCoroutine(StartUpAnimation(_widthTexture / widthFrameInPix, _heightTexture / heightFrameInPix));
                    _isUp = !_isUp;
                }
                else
                {
                    StartCoroutine(StartDownAnimation(_widthTexture / widthFrameInPix, _heightTexture / heightFrameInPix));
                    _isUp = !_isUp;
                    _oneAnimate = true;
                }
            }

            // A single forward run; _oneAnimate is set in the same call that starts it.
            if (!repeat4ver && !ping_pong && !_animateIsRun && !_oneAnimate)
            {
                StartCoroutine(StartUpAnimation(_widthTexture / widthFrameInPix, _heightTexture / heightFrameInPix));
                _oneAnimate = true;
            }
        }

        // The siren branch runs after the backlight check, so when both are on, its SetFrame
        // decides what is shown.
        if (sirena)
        {
            if (_goSirena)
            {
                if (_time >= Speed)
                {
                    // The loop skips frame 1: rowCount 1, columnCount 3 and LastFrameX 3 give a
                    // last frame of 3, so frames go 2, 3, 2, 3.
                    if (_currentFrame == (rowCount - 1)*columnCount + LastFrameX)
                    {
                        _currentFrame = 2;
                    }
                    else
                    {
                        _currentFrame += 1;
                    }

                    SetFrame(_currentFrame);

                    // Resetting to 0 drops any time left over past Speed, so each switch takes at
                    // least Speed seconds.
                    _time = 0;
                }
                else
                {
                    _time += Time.deltaTime;
                }
            }
            else
            {
                // With the siren off, frame 1 is set again on every Update.
                SetFrame(1);

            }
        }
    }

    private void CheckBackLight()
    {
        if (backLight)
        {
            // Frame 2 shows only while the object has moved left by more than 0.001 since the last
            // Update; standing still or moving right shows frame 1.
            if (_prevPos.x - 0.001 > gameObject.transform.position.x)
                SetFrame(2);
            else
                SetFrame(1);
        }

        // _prevPos is updated even when backLight is off, so turning it on later compares against
        // the previous Update's position.
        _prevPos = gameObject.transform.position;
    }
    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        EasyTouch.On_SimpleTap += GoAnim;
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
    {
        EasyTouch.On_SimpleTap -= GoAnim;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        // Removing a handler that is no longer attached does nothing, so repeating OnDisable's
        // removal here has no effect.
        EasyTouch.On_SimpleTap -= GoAnim;
    }


    /// <summary>
    /// Events to objects on simple tap.
    /// </summary>
    /// <param name="gesture">Gesture.</param>
    private void GoAnim(Gesture gesture)
    {
        if (gesture.pickObject != null) 
        {
            // The match is by name, not by reference, so a tap on any object with the same name
            // also triggers this one; each accepted tap flips the direction used next time.
            if (gesture.pickObject.name == gameObject.name && !_animateIsRun && runTouch) 
            {				                
                    if (!_isUp)
                {
                      StartCoroutine(StartUpAnimation(_widthTexture / widthFrameInPix, _heightTexture / heightFrameInPix));
                      _isUp = !_isUp;
                }
                    else
                {
                    StartCoroutine(StartDownAnimation(_widthTexture / widthFrameInPix, _heightTexture / heightFrameInPix));
                    _isUp = !_isUp;
                }                 
                
            }

            // Siren toggling depends neither on runTouch nor on whether an animation is running.
            if (sirena && gesture.pickObject.name == gameObject.name)
            {
                _goSirena = !_goSirena;
            }
        }
    }

		
    /// <summary>
    /// Set current frame.
    /// </summary>
    public void SetFrame(int numb_frame) {
        // Changes go to the shared material, so every renderer using it shows the new scale and
        // offset.
        Material mat = renderer.sharedMaterial;

        mat.mainTextureScale = new Vector2
        {
            x = 1 / (_widthTexture / widthFrameInPix),
            y = 1 / (_heightTexture / heightFrameInPix)
        };

        // counter rows
        for (int i = 1; i < rowCount + 1; i++) {
            // counter columns
            for (int j = 0; j < columnCount; j++) {

                // _currentFrame is left at the matched frame; if numb_frame lies outside
                // 1..rowCount*columnCount, it ends as the last frame number.
                _currentFrame = (i - 1) * columnCount + (j + 1);

                if (_currentFrame == numb_frame) {

                    // UV y grows upward, so row i sits at 1 - i * cellHeight; with 4 columns and 2
                    // rows, frame 6 gives i 2, j 1 and offset (0.25, 0).
                    mat.mainTextureOffset = new Vector2
                    {
                        x = j * (1 / (_widthTexture / widthFrameInPix)),
                        y = 1 - i * (1 / (_heightTexture / heightFrameInPix))
                    };

                    return;
                }
            }
        }

        // This assignment is reached only when no frame matched, since a match returns early.
        renderer.material = mat;
    }


    /// <summary>
    /// Next frame.
    /// </summary>
    public void NextFrame() {

        // At the sheet's last frame this does nothing; it does not wrap to 1.
        if (_currentFrame < rowCount * columnCount)         
            SetFrame(_currentFrame + 1);                
    }

    /// <summary>
    /// if we load Prafbe, we need call funcyion with animate
    /// </summary>

    public void RunAnimate()
    {
        // Unlike the tap handler, this does not flip _isUp, so repeated calls keep playing the
        // same direction.
        if (!_animateIsRun)
        {
            if (!_isUp)                
                StartCoroutine(StartUpAnimation(_widthTexture / widthFrameInPix, _heightTexture / heightFrameInPix));                
            else                
                StartCoroutine(StartDownAnimation(_widthTexture / widthFrameInPix, _heightTexture / heightFrameInPix));                          
        }

    }


    /// <summary>
    /// Start up animation.
    /// </summary>
    private IEnumerator StartUpAnimation(float columnSize, float rowSize) {        
            _animateIsRun = true;

            // columnSize and rowSize are cell counts across and down, such as 4 and 2, so their
            // reciprocals give one cell's UV size.
            renderer.material.mainTextureScale = new Vector2(1 / columnSize, 1 / rowSize);
                        
            // counter rows
            for (int  j = FirstFrameY; j < rowCount + 1; j++) {
                
                    int firstPosCol;

                    // Only the first row starts at FirstFrameX; later rows start at column 1.
                    if (j == FirstFrameY)
                        firstPosCol = FirstFrameX - 1;
                    else
                        firstPosCol = 0;               

                    for (int i = firstPosCol; i < columnCount; i++)
                    {                    
                        _currentFrame = (j - 1) * columnCount + (i + 1);
                        renderer.material.mainTextureOffset = new Vector2(i * (1 / columnSize), 1 - j * (1 / rowSize));


                        // i is a zero-based column index here, so it is compared with LastFrameX - 1.
                        if (j == LastFrameY && i == LastFrameX - 1)
                        {
                             // The last frame stays on screen with no trailing wait, and the flag
                             // is cleared here because yield break skips the final line.
                             _animateIsRun = false;
                            yield break;
                        }

                        yield return new WaitForSeconds(Speed);
                }
            }

        // Reached only when the LastFrameX/LastFrameY cell is never hit, after playing to the end
        // of the sheet.
        _animateIsRun = false;
    }

    /// <summary>
    /// Start down animation.
    /// </summary>
    private IEnumerator StartDownAnimation(float columnSize, float rowSize) {        
            // The backward run always starts from the sheet's last cell and ends on frame 1 after
            // a wait, ignoring FirstFrameX and FirstFrameY.
            _animateIsRun = true;
            // counter rows                        
            for (int j = rowCount; j > 0; j--) {
                // counter columns
        
                for (int i = columnCount; i > 0; i--)
                {
                    _currentFrame = (j - 1) * columnCount + i;
                    renderer.material.mainTextureOffset = new Vector2((i - 1) * (1 / columnSize), 1 - j * (1 / rowSize));

                   
                    // Frames in row LastFrameY at columns from LastFrameX onward are passed with
                    // no wait between them.
                    if (i >= LastFrameX && j == LastFrameY)
                    {                        
                        continue;
                    }
                   

                    // Skipped cells set the offset with no yield, so when LastFrameY is the last
                    // row the first visible frame is the one before LastFrameX; with 4 columns and
                    // LastFrameX 3, columns 4 and 3 are passed over and column 2 is shown first.
                    yield return new WaitForSeconds(Speed);
                }
            }

        _animateIsRun = false;
    }

}
