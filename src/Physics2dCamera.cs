/*
 * Moves an orthographic camera along x in response to single-finger drags on objects tagged
 * Background or Finish, and follows a dragged Player body once it passes a left or right bound
 * child. The touch handlers only set shared fields (_isBgTouched, _lapping, _lappingGo,
 * _deltaTouch, _goToBounds, the dragged body), and LateUpdate consumes them each frame through
 * ScrollCamera, ParallaxBackground and LappingCamera. On touch up the camera eases back if it lies
 * outside the objects named BoundStart and BoundEnd, and otherwise glides one unit in the drag
 * direction. Ppm converts screen pixels to world units, sets the orthographic size and scales drag
 * distances.
 */
using UnityEngine;
using System.Collections;
using System;
[ExecuteInEditMode]
public class Physics2dCamera : MonoBehaviour
{

    [SerializeField]
    private bool _autoSetUniform;
    [SerializeField]
    private GameObject _parallaxParent;
    public enum ScreenTypes
    {
        Android,
        Iphone,
        IphoneRetina,
        Ipad,
        IpadRetina
    }

    [SerializeField]
    private bool _uniform = true;
    [SerializeField]
    private bool _isScollableBackground = true;
    private float _pointsPerMeter;


    private GameObject _leftBound;
    private GameObject _rightBound;
    private GameObject _lastDraggedBody;
    private ArrayList _canBeScrolledTags;
    private float _deltaTouch;
    private ScreenTypes? _currentScreen;
    private RaycastHit _hit;
    private bool _isBgTouched;
    private float _lapping;
    private bool _lappingGo;
    private bool _goToBounds;
    Gesture _lastGest;
    Vector3 _lastCameraStart;

    public ScreenTypes CurrentScreen
    {
        get
        {
            if (!_currentScreen.HasValue)
            {
                _currentScreen = ScreenTypes.Android;
            }
            return _currentScreen.Value;
        }
    }
    /// <summary>
    /// Computed on first read and cached while positive. Android gives Screen.height / 6, e.g. 1080
    /// / 6 = 180, so the view is six units tall; Iphone gives 160 / 2.5 = 64.
    /// </summary>
    public float Ppm
    {
        get
        {
            if (_pointsPerMeter <= 0)
            {

                switch (CurrentScreen)
                {
                    case ScreenTypes.Iphone:
                        _pointsPerMeter = 160 / 2.5f;
                        break;
                    case ScreenTypes.IphoneRetina:
                        _pointsPerMeter = 320 / 2.5f;
                        break;
                    case ScreenTypes.Ipad:
                        _pointsPerMeter = 320 / 2.5f;
                        break;
                    case ScreenTypes.IpadRetina:
                        _pointsPerMeter = 640 / 2.5f;
                        break;
                    case ScreenTypes.Android:
                        _pointsPerMeter = Screen.height / 6f;
                        break;
                }
            }
            return _pointsPerMeter;
        }
    }
    void Awake()
    {
        camera.orthographic = true;
        camera.far = 300;
    }
    // Use this for initialization
    void Start()
    {
        _canBeScrolledTags = new ArrayList();
        _canBeScrolledTags.Add("Background");
        _canBeScrolledTags.Add("Finish");
        Application.targetFrameRate = 60;
        if (_uniform)
        {
            SetUniform();
            
        }
        // The bounds sit at -orthographicSize/5 and +orthographicSize/5 locally. ScrollByBounds
        // keeps a body that passes one of them at that offset.
        _leftBound = SetBound("LeftBound", new Vector3(-camera.orthographicSize * 1 / 5, 0, 0));
        _rightBound = SetBound("RightBound", new Vector3(camera.orthographicSize * 1 / 5, 0, 0));
    }

    public void OnEnable()
    {
        EasyTouch.On_TouchStart += ScrollTouchStart;
        EasyTouch.On_TouchDown += ScrollTouch;
        EasyTouch.On_TouchUp += ScrollTouchEnd;

    }

    public void OnDisable()
    {
        EasyTouch.On_TouchStart -= ScrollTouchStart;
        EasyTouch.On_TouchDown -= ScrollTouch;
        EasyTouch.On_TouchUp -= ScrollTouchEnd;
    }
    public void OnDestroy()
    {
        EasyTouch.On_TouchStart -= ScrollTouchStart;
        EasyTouch.On_TouchDown -= ScrollTouch;
        EasyTouch.On_TouchUp -= ScrollTouchEnd;
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Order matters: the camera is moved first, so parallax children are placed from this frame's
    /// camera x, and lapping runs after both.
    /// </summary>
    void LateUpdate()
    {
        if (_isScollableBackground)
        {
            ScrollCamera();
            ParallaxBackground();
            LappingCamera();
        }
        if (_autoSetUniform && _uniform)
        {
            SetUniform();
        }
    }

    void SetUniform()
    {
		// orthographicSize is half the view height in world units, so one unit spans Ppm pixels:
		// pixelHeight 1080 at Ppm 180 gives 3.
		camera.orthographicSize = (float)camera.pixelHeight/2 / Ppm;
    }
    void LappingCamera()
    {
        //if camera go inside the bounds then goinr back
        if (_goToBounds)
        {
            _goToBounds = false;
            GoToBound();
        }
        else if (Mathf.Abs(_deltaTouch) > 3)
        {
            if (_lappingGo && Math.Abs(transform.position.x - _lapping) > 0.1f)
            {
                Vector3 temp = transform.position;
                temp.x = _lapping;
                transform.position = SmoothScroll(transform.position, temp, 18);
            }
            else
            {
                _lappingGo = false;
                _deltaTouch = 0;
            }
        }
    }

    GameObject SetBound(string boundName, Vector3 position)
    {
        Transform t = gameObject.transform.FindChild(boundName);
        GameObject bound = t ? t.gameObject : new GameObject(boundName);
        bound.transform.parent = gameObject.transform;
        bound.transform.localPosition = position;
        return bound;
    }



    /// <summary>
    /// Remembers the last non-null connected body, so the camera keeps following a released Player
    /// until a touch-down sets this to null.
    /// </summary>
    GameObject DraggedBody
    {
        get
        {
            var body = EasyTouchDrag.ConnectedBody;
            if (body == null)
            {
                if (_lastDraggedBody != null)
                {
                    body = _lastDraggedBody;
                }
            }
            else
            {
                _lastDraggedBody = body;
            }
            return body;
        }
        set
        {
            _lastDraggedBody = value;
        }
    }

    void ScrollCamera()
    {
        Vector3 position = transform.position;

        GameObject draggedBody = DraggedBody;
        // The Unity object test also treats a destroyed body as absent.
        if (!draggedBody)
            return;


        // Only a Player body moves the camera; any other body leaves the position unchanged.
        if (draggedBody.tag == "Player")
        {
            position = ScrollByBounds(draggedBody);
        }

        transform.position = position;

    }
    /// <summary>
    /// Casts a ray up to 200 units from the touch point. Only a hit tagged Background or Finish
    /// enables finger scrolling for this touch.
    /// </summary>
    void ScrollTouchStart(Gesture gesture)
    {
        if (gesture.touchCount == 1)
        {
            Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(gesture.position.x, gesture.position.y, 0)), out _hit, 200);
            if (_hit.transform != null)
            {
                if (_canBeScrolledTags.Contains(_hit.transform.tag))
                    _isBgTouched = true;
            }
        }
    }

    /// <summary>
    /// Runs on every touch-down frame and drops the followed body and any glide, so a finger drag
    /// overrides both.
    /// </summary>
    void ScrollTouch(Gesture gesture)
    {
        DraggedBody = null;
        _lappingGo = false;
        Vector3 position = transform.position;
        if (gesture.touchCount == 1)
        {

            if (_isBgTouched)
            {

                position = ScrollByNobody(gesture);
            }
            transform.position = position;
        }
    }

    void ScrollTouchEnd(Gesture gesture)
    {
        if (gesture.touchCount == 1)
        {
            // GoToBound runs before the glide is calculated, and the _goToBounds flag it may set
            // makes LappingCamera return to bounds instead of gliding.
            GoToBound();
            if (_isBgTouched)
            {
                CalculateLapping(gesture);
            }
            _deltaTouch = gesture.deltaPosition.x;
            _isBgTouched = false;
        }
    }

    private void CalculateLapping(Gesture gesture)
    {
        if (gesture.touchCount == 1)
        {
            // A positive delta means the finger moved left, so the camera target is one unit
            // right: start 500, end 300 gives x + 1.
            var delta = gesture.startPosition.x - gesture.position.x;
            if (DraggedBody == null)
            {
                var lapping = transform.position.x;

                lapping += delta > 0 ? 1 : -1;
                _lapping = lapping;
                _lappingGo = true;
            }
        }
    }

    void GoToBound()
    {
        // Both markers are looked up by name on each call. If either is missing the camera stays
        // where it is. SmoothScroll copies only x toward the chosen marker.
        GameObject boundEnd = GameObject.Find("BoundEnd");
        GameObject boundStart = GameObject.Find("BoundStart");
        Vector3? boundActive = null;
        if (boundEnd == null || boundStart == null)
            return;
        if (transform.position.x > boundEnd.transform.position.x)
        {
            boundActive = boundEnd.transform.position;
        }
        else if (transform.position.x < boundStart.transform.position.x)
        {
            boundActive = boundStart.transform.position;
        }
        if (boundActive.HasValue)
        {
            transform.position = SmoothScroll(transform.position, (Vector3)boundActive, 30);
            _goToBounds = true;
        }
    }

    /// <summary>
    /// Caches the camera position at the start of a gesture. A gesture is identified by its
    /// startPosition, so a new startPosition replaces the cache.
    /// </summary>
    Vector3 GetStartTouchByGesture(Gesture gesture)
    {
        if (gesture.touchCount == 1)
        {
            if (_lastGest == null || gesture.startPosition != _lastGest.startPosition)
            {
                //Camera Position on TouchStart 
                _lastGest = gesture;
                _lastCameraStart = transform.position;
            }
        }
        return _lastCameraStart;
    }

    Vector3 ScrollByNobody(Gesture gesture)
    {
        Vector3 cameraStart = GetStartTouchByGesture(gesture);
        Vector3 result = transform.position;

        if (gesture.touchCount == 1)
        {
            // The camera moves opposite to the finger at Ppm pixels per unit: dragging 128 pixels
            // left at Ppm 64 moves it 2 units right of where the touch began.
            result.x = (cameraStart.x + (gesture.startPosition.x - gesture.position.x) / Ppm);
        }
        return result;
    }

    Vector3 ScrollByBounds(GameObject draggedBody)
    {
        Vector3 position = transform.position;
        Vector3 temp = position;
        // The camera only moves when the body has crossed a bound and is still moving outward
        // faster than 0.3. Subtracting the bound's local offset keeps the body on that bound: with
        // orthographicSize 5 the left offset is -1, so a body at x 3 gives a target of 4.
        if (draggedBody.transform.position.x < _leftBound.transform.position.x)
        {

            if (draggedBody.transform.rigidbody.velocity.x < -0.3f)
                temp.x = draggedBody.transform.position.x - _leftBound.transform.localPosition.x;
        }
        else if (draggedBody.transform.position.x > _rightBound.transform.position.x)
        {
            if (draggedBody.transform.rigidbody.velocity.x > 0.3f)
                temp.x = draggedBody.transform.position.x - _rightBound.transform.localPosition.x;
        }
        position = SmoothScroll(position, temp);
        return position;
    }

    static Vector3 SmoothScroll(Vector3 position, Vector3 to, float smooth = 10)
    {
        float f = to.x - position.x;
        // Moves by f*|f|/smooth, so the step grows with the square of the distance: a gap of 2
        // with smooth 10 moves 0.4. A gap above smooth is closed in one step, so the position
        // never passes the target.
        f = (f / Math.Max(1, Math.Abs(smooth / f)));
        position.x += f;
        return position;
    }

    /// <summary>
    /// Places each child at camera x * ScrollRatio - ScrollDelta. Ratio 0.5, delta 1 and camera x
    /// 10 give 4; ratio 1 keeps the child fixed on screen, and ratio 0 keeps it fixed in the world
    /// at -delta.
    /// </summary>
    private void ParallaxBackground()
    {
        if (_parallaxParent == null)
            return;
        // Each child must carry a Physics2dSprite; a child without it fails on the lookup
        // below.
        if (_parallaxParent == null)
            return;
        for (int i = 0; i < _parallaxParent.transform.childCount; i++)
        {
            Transform child = _parallaxParent.transform.GetChild(i);
            if (child == null)
                continue;
            Physics2dSprite bgScrollable = child.GetComponent<Physics2dSprite>();
            float ratio = bgScrollable.ScrollRatio;
            float delta = bgScrollable.ScrollDelta;
            Vector3 temp = child.transform.position;
            temp.x = transform.position.x * ratio - delta;
            child.transform.position = temp;

        }
    }

}
