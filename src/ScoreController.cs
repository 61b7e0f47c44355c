using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps a row of _overallStars stars in step with _starsToShow, moving at most one star per frame
/// in each direction.
/// </summary>
public class ScoreController : MonoBehaviour
{
    [SerializeField]
    private int _overallStars = 0;

    /// <summary>
    /// sprite fade from invisible to visible
    /// </summary>
    [SerializeField]
    private int _fadeInFirstFrameX = 1;
    [SerializeField]
    private int _fadeInFirstFrameY = 1;
    [SerializeField]
    private int _fadeInLastFrameX = 4;
    [SerializeField]
    private int _fadeInLastFrameY = 3;

    /// <summary>
    /// sprite fade from visible to invisible
    /// </summary>
    [SerializeField]

    private int _fadeOutFirstFrameX = 4;
    /// <summary>
    /// Fade-out starts at frame (4,3), where fade-in ends, so a star leaves from the frame it
    /// reached.
    /// </summary>
    [SerializeField]
    private int _fadeOutFirstFrameY = 3;
    [SerializeField]
    private int _fadeOutLastFrameX = 4;
    [SerializeField]
    private int _fadeOutLastFrameY = 7;

    [SerializeField]
    private GameObject _starPrefab;

    [SerializeField]
    private GameObject _starsEndingPrefab;

    [SerializeField]
    private AudioClip _starWinSound;
    [SerializeField]
	private AudioClip _starLoseSound;
	[SerializeField]
	private AudioClip _fanFar;

    /// <summary>
    /// Star i is named "Star" + i, and Update looks stars up by that name, so order and names must
    /// match.
    /// </summary>
    private List<GameObject> _stars = new List<GameObject>();

    /// <summary>
    /// Object holding the audio source for star sounds
    /// </summary>
    private GameObject _starAudioSourceObject;

    private AudioSource _starAudioSource;


    private GameObject _starsEnding;

    private bool _starsIsPlacing = false;

    /// <summary>
    /// triggers and goal objects that award stars
    /// </summary>
    [SerializeField]
    private Task[] Tasks;

    /// <summary>
    /// play end-game animation
    /// </summary>
    private bool _endAnimationPlayed = false;

    /// <summary>
    /// objects to check out if it's need to calculate
    /// not to calculate twice
    /// </summary>
    private List<GameObject> _playedObj = new List<GameObject>();

    /// <summary>
    /// This is number of stars, showed on the screen at the current moment.
    /// </summary>
    private int _starsShown = 0;

    /// <summary>
    /// Calculated number of stars to be shown on the screen
    /// </summary>
    private int _starsToShow = 0;

    private List<GameObject> _playedTrig = new List<GameObject>();

    private void OnEnable()
    {
        // OnDisable and OnDestroy both unsubscribe; removing a handler that is already gone does
        // nothing.
        GameTriger.OnCollision += CalculateScore;
    }

    private void OnDisable()
    {
        GameTriger.OnCollision -= CalculateScore;
    }

    private void OnDestroy()
    {
        GameTriger.OnCollision -= CalculateScore;
    }

    /// <summary>
    /// Instantiate visual star objects
    /// </summary>
    void Start()
    {
        GameObject star;
        for (int i = 0; i < _overallStars; i++)
        {
            star = Instantiate(_starPrefab) as GameObject;
            _stars.Add(star);
                _stars[i].transform.parent = FindCamera().transform;
            _stars[i].name = "Star" + i;

        }

        _starsEnding = Instantiate(_starsEndingPrefab) as GameObject;
        _starsEnding.transform.parent = FindCamera().transform;
        // Sits at the top edge of the camera view, which is orthographicSize above the centre.
        _starsEnding.transform.localPosition = new Vector3(0, Camera.main.orthographicSize, 0.5f);

        _starAudioSourceObject = new GameObject("StarSoundSource");
        _starAudioSourceObject.transform.parent = FindCamera().transform;
        // Placed at the camera's origin; rolloff is linear.
        _starAudioSourceObject.transform.localPosition = Vector3.zero;
        _starAudioSource = _starAudioSourceObject.AddComponent<AudioSource>();
        _starAudioSource.rolloffMode = AudioRolloffMode.Linear;
        _starAudioSource.loop = false;
        _starAudioSource.playOnAwake = false;
    }

    /// <summary>
    /// place stars and add star to field when need
    /// </summary>
    void Update()
    {
        // Placed once, on the first Update after Start has made the stars. Star i sits i widths
        // from the left edge, minus a quarter width. With 800 px at Ppm 100 and width 1, star 1 is
        // at x = -4 + 1 - 0.25 = -3.25.
        if (!_starsIsPlacing)
        {
            for (int i = 1; i < _overallStars + 1; i++)
            {
                float offset = _stars[0].GetComponentInChildren<Renderer>().bounds.size.x / 4;

                _stars[i - 1].transform.localPosition = new Vector3(-(Camera.main.pixelWidth / Camera.main.GetComponent<Physics2dCamera>().Ppm) / 2f + _stars[0].GetComponentInChildren<Renderer>().bounds.size.x * i - offset,
                                                                    -Camera.main.orthographicSize + _stars[0].GetComponentInChildren<Renderer>().bounds.size.y / 2 + offset,
                                                                    5);
            }

            _starsIsPlacing = true;
        }

        // The last star shown fades out while more are shown than the target, a full row too.
        if (_starsShown > _starsToShow && _starsShown <= _overallStars)
        {
            Animate animationScript = GameObject.Find("Star" + (_starsShown - 1) + "/AnimatedStar").GetComponent<Animate>();
            // Waits until the star's current animation ends; the count changes only when a new one
            // starts.
            if (!animationScript._animateIsRun)
            {
                animationScript.FirstFrameX = _fadeOutFirstFrameX;
                animationScript.FirstFrameY = _fadeOutFirstFrameY;

                animationScript.LastFrameX = _fadeOutLastFrameX;
                animationScript.LastFrameY = _fadeOutLastFrameY;

                animationScript.RunAnimate();

                _starsShown--;

                if (!_starAudioSource.isPlaying)
                {
					_starAudioSource.clip = _starLoseSound;
					_starAudioSource.Play();
                }
            }
        }
        
        if (_starsShown < _starsToShow)
        {
            Animate animationScript = GameObject.Find("Star" + _starsShown + "/AnimatedStar").GetComponent<Animate>();
            if (!animationScript._animateIsRun)
            {
                GameObject.Find("Star" + _starsShown + "/AnimatedStar").GetComponent<Animation>().Play();

                animationScript.FirstFrameX = _fadeInFirstFrameX;
                animationScript.FirstFrameY = _fadeInFirstFrameY;

                animationScript.LastFrameX = _fadeInLastFrameX;
                animationScript.LastFrameY = _fadeInLastFrameY;

                animationScript.RunAnimate();

                _starsShown++;

                // The last star gets the fanfare below instead, which stops any sound already
                // playing.
                if (!_starAudioSource.isPlaying && _starsShown < _overallStars)
				{
					_starAudioSource.clip = _starWinSound;
					_starAudioSource.Play();
				}

                if(_starsShown == _overallStars)
				{
					_starAudioSource.Stop();
					_starAudioSource.clip = _fanFar;
					_starAudioSource.Play();
				}
            }
        }

        // The flag keeps the particle burst to once per scene, even if the count drops and fills
        // again.
        if (!_endAnimationPlayed && _starsShown == _overallStars)
        {
            _starsEnding.GetComponent<ParticleSystem>().enableEmission = true;
            _starsEnding.GetComponent<ParticleSystem>().Play();
            _endAnimationPlayed = true;
        }
    }

	IEnumerator Wait()
	{
		yield return new WaitForSeconds(1);
	}

    /// <summary>
    /// check if triger state is count as passed, and add or add off star
    /// </summary>
    private void CalculateScore(GameObject entredObject, GameObject triger, bool isEnter)
    {
        bool isEntr = true;
        foreach (Task task in Tasks)
        {
            if (task.triger == triger)
            {
                foreach (GameObject goalObject in task.goalObjects)
                {
                    for (int i = 0; i < _playedObj.Count; i++)
                    {
                        // _playedObj and _playedTrig are parallel lists: index i records one
                        // object and trigger pair. Tasks without checkout award a star only once
                        // per pair.
                        if (!task.checkout && _playedObj[i] == entredObject && _playedTrig[i] == triger)
                        {
                            isEntr = false;
                        }
                    }

                    // Entering never raises the target above _overallStars.
                    if (entredObject == goalObject && isEnter && _overallStars > _starsToShow && isEntr)
                    {
                        _starsToShow++;

                        // Checkout pairs are recorded too, so that leaving takes back only a star
                        // that was given.
                        _playedObj.Add(entredObject);
                        _playedTrig.Add(triger);


                    }

                    // Only checkout tasks take a star back when the goal object leaves, once per
                    // recorded entry.
                    if (entredObject == goalObject && !isEnter && task.checkout)
                    {
                        for (int i = 0; i < _playedObj.Count; i++)
                        {
                            if (_playedObj[i] == entredObject && _playedTrig[i] == triger)
                            {
                                _playedObj.RemoveAt(i);
                                _playedTrig.RemoveAt(i);
                                _starsToShow--;
                                break;
                            }
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// find main camera
    /// </summary>
    private GameObject FindCamera()
    {
        return Camera.main.gameObject;
    }
}
