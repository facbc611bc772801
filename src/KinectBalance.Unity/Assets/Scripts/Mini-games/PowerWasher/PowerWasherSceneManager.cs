/*
 * Runs a two-round cleaning exercise that records each arm's movement extremes from the Kinect.
 * `Start` launches the `IntroduceThePark` coroutine, which ends by setting `_calibrationState` to
 * `FirstHandDetection` and starting `WaitForWindowToBeCleaned`. `Update` reads `_calibrationState`
 * every unpaused frame to detect the active hand, move the sponge or hand sprite to it, and update
 * that arm's `MaxParams`. When a window is done, `_firstWindowCleaned` decides whether
 * `FirstWindowCleaned` runs (bootle catch, repainting, switch to the other hand, second wait) or
 * `SecondWindowCleaned` runs (compare the two rounds, log the extremes, second bootle catch, fade
 * out, quit). The coroutines write `_calibrationState` and `Update` only reads it, so each
 * coroutine must set it to `Idle` before it moves or hides the sprites.
 */
using UnityEngine;
using System.Collections;

public class PowerWasherSceneManager : MonoBehaviour
{
	public BotleyController botleyController;
	/// <summary>
	/// The phases in the order the coroutines move through them; `Idle` is used between phases so
	/// that `Update` leaves the sprites alone.
	/// </summary>
	private enum CalibrationState {Idle, FirstHandDetection, FirstHand, FirstBootle, SecondHandDetection, SecondHand, SecondBootle};
	public Animator botleyAnimator;
	public GameObject sponge;
	public GameObject hand;
	public PaintHandler paintHandler;
	public BootleController bootle1Controller;
	public BootleController bootle2Controller;
	public PainterBootleController[] painterBootleControllers;

	public float maxCleaningTime;
	public float minCleanPercentage;

	public AudioSource surpriseSFX;
	public Fader sceneFader;

	[Header("Instructions and reinforcement")]
	public AudioSource[] welcome;
	public AudioSource cleaningInstruction;
	public AudioSource theresABootle;
	public AudioSource windowCleaned;
	public AudioSource paintedAgain;
	public AudioSource useTheOtherHand;
	public AudioSource thankYou;
	public AudioSource almostThere;
	public AudioSource lookingGood;
	public AudioSource greatJob;

	public float delayBeforeStart;
	public float delayBotleySurprised;
	public float delayBeforeWash;
	public float delayPreBootleCatch;
	public float delayPaintedAgainReaction;
	public float delayCleanAnotherWindow;
	public float delayPaintersArrive;
	public float delayBetweenPainters;

	bool _enableDebug = false;
	GlobalLogger _logger;

	/// <summary>
	/// Set on the first completion of `WaitForWindowToBeCleaned`; it is the only thing that sends
	/// the second completion to `SecondWindowCleaned`.
	/// </summary>
	bool _firstWindowCleaned;
	CalibrationState _calibrationState;
	/// <summary>
	/// Selects whose Kinect readings drive the sponge or hand sprite and which `MaxParams` gets
	/// updated; it keeps its value between phases, so the bootle phases follow the hand that last
	/// cleaned.
	/// </summary>
	bool _rightHandActive;
	/// <summary>
	/// Seconds during which `SecondHandDetection` accepts only the opposite hand. It counts down
	/// only in that state and is never reset after `Awake`.
	/// </summary>
	float _timeToSwitchHands;
	enum HandType {Right, Left}; // Which hand was used to clean the glass
	HandType _firstHandUsed;
	HandType _secondHandUsed;
	/// <summary>
	/// Both amounts are fractions of paint removed. The first is measured from 1, the second from
	/// `_secondPaintMaxLevel`, because the second window starts only partly painted.
	/// </summary>
	float _firstWindowCleanAmount;
	float _secondWindowCleanAmount;
	/// <summary>
	/// Paint level taken just as the second round starts, after the painters have repainted; it is
	/// the baseline for `_secondWindowCleanAmount`.
	/// </summary>
	float _secondPaintMaxLevel;

	/// <summary>
	/// Running extremes for one arm. Four fields only ever grow from 0, while `elbowFlexion` only
	/// ever shrinks.
	/// </summary>
	class MaxParams
	{
		public float reach;
		public float shoulderAbduction;
		public float shoulderFlexion;
		public float elbowExtension;
		public float elbowFlexion;

		public MaxParams()
		{
			reach 				= 0f;
			shoulderAbduction 	= 0f;
			shoulderFlexion 	= 0f;
			elbowExtension		= 0f;
			// Starts at the largest float so that the first nonzero reading always replaces it.
			elbowFlexion 		= float.MaxValue;
		}
	}
	MaxParams _rParams;
	MaxParams _lParams;

	Pauser _scenePauser;

	#region Unity Methods
	void Awake()
	{
		_firstWindowCleaned 	= false;
		_calibrationState 		= CalibrationState.Idle;
		_rightHandActive 		= false;
		_timeToSwitchHands 		= 3f; 
		_rParams 				= new MaxParams();
		_lParams 				= new MaxParams();

		_scenePauser = FindObjectOfType<Pauser>();
		_logger = GlobalLogger.logger;

		// Sets the small and large layouts of the video frame and puts it in the small layout for
		// this scene.
		VideoFrameController vfc = FindObjectOfType<VideoFrameController>();
		Vector3 smallPosition 	= new Vector3(0f, 435f, 0f); // Aligns with interactive buttons
		Vector3 largePosition 	= new Vector3(0f, 0f, 0f);

		Vector3 smallScale 		= new Vector3(.25f, .25f, 1f);
		Vector3 largeScale		= new Vector3(1f, 1f, 1f);

		vfc.SmallPosition 		= smallPosition;
		vfc.LargePosition 		= largePosition;

		vfc.SmallScale 			= smallScale;
		vfc.LargeScale 			= largeScale;

		vfc.gameObject.transform.localPosition 	= smallPosition;
		vfc.gameObject.transform.localScale 	= smallScale;
	}//End Awake

	// Use this for initialization
	void Start () 
	{
		_logger.Log( "Starting PowerWasherSceneManager" );

		botleyController.StartBlinking();

		// Fades toward 0 at the start; `SecondWindowCleaned` fades toward 1 and waits on `fading`
		// before quitting.
		sceneFader.Fade (0f);

		// Hand-speed data must be on, because both detection states require a speed above 0.1.
		KinectData.instance.EnableHandSpeed( true );

		StartCoroutine( IntroduceThePark() );
	}//End Start

	// Update is called once per frame
	void Update () 
	{
		// Checked before the pause test so Esc quits even while paused.
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			_logger.Log( "User pressed ESC; exiting PowerWasherSceneManager" );
			Application.Quit ();
		}

		// Pausing stops only this per-frame sampling and sprite tracking; the coroutines keep
		// running on their own timers.
		if (_scenePauser.paused) 
			return;

		switch (_calibrationState) 
		{
		case CalibrationState.Idle:
			break;
		// A hand qualifies when it is above mid-spine and moving faster than 0.1. The right hand
		// is tested first, so it wins if both qualify on the same frame. A sponge x-scale of -1
		// mirrors the sprite for the right hand.
		case CalibrationState.FirstHandDetection: // Hand speed detection
			bool rActive = false;
			bool lActive = false;
			KinectData.instance.IsHandAboveMidSpine (1, out rActive, out lActive);
			if ( rActive && KinectData.instance.GetHandSpeedR( 1 ) > 0.1f ) 
			{
				_logger.Log( "First hand to calibrate detected as right. Speed: " + KinectData.instance.GetHandSpeedR( 1 ).ToString( "F3" ) );
				_rightHandActive = true;
				_calibrationState = CalibrationState.FirstHand;
				_firstHandUsed = HandType.Right;
				sponge.transform.localScale = new Vector3( -1f, 1f, 1f );
			} 
			else if ( lActive && KinectData.instance.GetHandSpeedL( 1 ) > 0.1f ) 
			{
				_logger.Log( "First hand to calibrate detected as left. Speed: " + KinectData.instance.GetHandSpeedL( 1 ).ToString( "F3" ) );
				_rightHandActive = false;
				_calibrationState = CalibrationState.FirstHand;
				_firstHandUsed = HandType.Left;
				sponge.transform.localScale = new Vector3( 1f, 1f, 1f );
			}
			break;
		// Every unpaused frame until `FirstWindowCleaned` sets `Idle`, the sponge follows the hand
		// and that arm's extremes are updated.
		case CalibrationState.FirstHand:
			Vector3 posHand1;
			if (_rightHandActive) 
			{
				posHand1 = KinectData.instance.GetHandScreenPosR (1);
				UpdateMaxParamsR ();
			} 
			else 
			{
				posHand1 = KinectData.instance.GetHandScreenPosL (1);
				UpdateMaxParamsL ();
			}
			sponge.transform.position = posHand1;
			break;
		// The hand sprite follows the same hand so the player can reach the bootle; no extremes
		// are sampled here.
		case CalibrationState.FirstBootle:
			Vector3 posHand2;
			if (_rightHandActive) 
			{
				posHand2 = KinectData.instance.GetHandScreenPosR (1);
			} 
			else 
			{
				posHand2 = KinectData.instance.GetHandScreenPosL (1);
			}
			hand.transform.position = posHand2;
			break;
		// For the first `_timeToSwitchHands` seconds only the hand not used before can start round
		// two. After that either hand may start it, with the right hand tested first, so the same
		// hand can end up used twice.
		case CalibrationState.SecondHandDetection: // Hand speed detection
			bool rA = false;
			bool lA = false;
			KinectData.instance.IsHandAboveMidSpine (1, out rA, out lA);
			if (_timeToSwitchHands > 0f) // Wait for the reaction time before checking hands again
			{ 
				// Once this drops to zero or below it stays there, so later frames go straight to
				// the either-hand branches.
				_timeToSwitchHands -= Time.deltaTime;
				if (_rightHandActive) 
				{ // Check the left hand
					if ( lA && KinectData.instance.GetHandSpeedL( 1 ) > 0.1f ) 
					{
						_logger.Log( "User switched hands. Left Speed: " + KinectData.instance.GetHandSpeedL( 1 ).ToString( "F3" ) );
						_rightHandActive = false;
						_calibrationState = CalibrationState.SecondHand;
						_secondHandUsed = HandType.Left;
						sponge.transform.localScale = new Vector3( 1f, 1f, 1f );
					}
				} 
				else 
				{ // Check the right hand
					if ( rA && KinectData.instance.GetHandSpeedR( 1 ) > 0.1f ) 
					{
						_logger.Log( "User switched hands. Right Speed: " + KinectData.instance.GetHandSpeedR( 1 ).ToString( "F3" ) );
						_rightHandActive = true;
						_calibrationState = CalibrationState.SecondHand;
						_secondHandUsed = HandType.Right;
						sponge.transform.localScale = new Vector3( -1f, 1f, 1f );
					}
				}
			} 
			else if ( rA && KinectData.instance.GetHandSpeedR( 1 ) > 0.1f ) 
			{
				// Enforce the right hand if the switch timer runs out and the right hand is active
				_logger.Log("Enforced hand switch time expired. Second hand to calibrate detected as right. Speed: " + KinectData.instance.GetHandSpeedR( 1 ).ToString( "F3" ));
				_rightHandActive = true;
				_calibrationState = CalibrationState.SecondHand;
				_secondHandUsed = HandType.Right;
				sponge.transform.localScale = new Vector3( -1f, 1f, 1f );
			} 
			else if ( lA && KinectData.instance.GetHandSpeedL( 1 ) > 0.1f ) 
			{
				// Enforce the left hand if the switch timer runs out and the left hand is active
				_logger.Log("Enforced hand switch time expired. Second hand to calibrate detected as left. Speed: " + KinectData.instance.GetHandSpeedL( 1 ).ToString( "F3" ));
				_rightHandActive = false;
				_calibrationState = CalibrationState.SecondHand;
				_secondHandUsed = HandType.Left;
				sponge.transform.localScale = new Vector3( 1f, 1f, 1f );
			}
			break;
		// Same tracking and sampling as `FirstHand`, now for the second hand.
		case CalibrationState.SecondHand:
			Vector3 posHand3;
			if ( _rightHandActive ) 
			{
				posHand3 = KinectData.instance.GetHandScreenPosR( 1 );
				UpdateMaxParamsR ();
			} 
			else 
			{
				posHand3 = KinectData.instance.GetHandScreenPosL( 1 );
				UpdateMaxParamsL ();
			}
			sponge.transform.position = posHand3;
			break;

		case CalibrationState.SecondBootle:
			Vector3 posHand4;
			if (_rightHandActive) 
			{
				posHand4 = KinectData.instance.GetHandScreenPosR ( 1 );
			} 
			else 
			{
				posHand4 = KinectData.instance.GetHandScreenPosL ( 1 );
			}
			hand.transform.position = posHand4;
			break;	
		}
	}//End Update

	void OnApplicationQuit()
	{
		_logger.Close();
	}

	#endregion Unity Methods

	#region Coroutines

	/// <summary>
	/// Plays the intro in strict order, each dialog awaited; `welcome` needs at least two entries.
	/// It is the only place that starts the first window's wait.
	/// </summary>
	IEnumerator IntroduceThePark ()
	{
		yield return new WaitForSeconds (delayBeforeStart);
			
		yield return StartCoroutine (botleyController.PlayDialog (welcome [0]));

		surpriseSFX.Play();
		botleyController.ShowSurprisedEmotion( true );

		yield return new WaitForSeconds (delayBotleySurprised);

		botleyController.ShowNeutralEmotion();

		yield return StartCoroutine (botleyController.PlayDialog (welcome [1]));

		yield return new WaitForSeconds (delayBeforeWash);

		yield return StartCoroutine (botleyController.PlayDialog (cleaningInstruction));

		// Detection starts only after the sponge has fully faded in.
		yield return StartCoroutine ( ShowObject(sponge, true) );
		_calibrationState = CalibrationState.FirstHandDetection;

		_logger.Log( "Start first hand calibration" );
		StartCoroutine ( WaitForWindowToBeCleaned () );
	}//End IntroduceThePark

	/// <summary>
	/// Fades a `SpriteRenderer`'s alpha from its current value to 1 or 0 over one second. Time is
	/// added before the lerp, so the last frame uses t = 1 and lands exactly on the target; for
	/// example, starting at alpha 0, 0.25 s in gives 0.25.
	/// </summary>
	IEnumerator ShowObject (GameObject item, bool show)
	{
		float elapsedTime = 0f;
		float fadeTime = 1f;

		SpriteRenderer renderer = item.GetComponent<SpriteRenderer> ();
		Color start = renderer.color;
		Color end = start;
		end.a = show ? 1 : 0;

		while (elapsedTime < fadeTime) 
		{
			elapsedTime += Time.deltaTime;

			renderer.color = Color.Lerp(start, end, Mathf.Min(elapsedTime/fadeTime, 1f));

			yield return null;
		}
	}//End ShowObject

	/// <summary>
	/// Polls the paint level once per frame until one of three end conditions fires. The conditions
	/// form a single else-if chain, so only one branch runs per frame and a reinforcement line can
	/// be delayed by a frame.
	/// </summary>
	IEnumerator WaitForWindowToBeCleaned()
	{
		bool windowCleaned = false;

		// The level is handled as a fraction: it is compared with 0.9, 0.8 and 0.3 and multiplied
		// by 100 for the log.
		float percentPaintRemaining = paintHandler.GetPaintLevel ();
		float overallTimeElapsed = 0f;
		float intervalTimeElapsed = 0f;
		float paintCheckInterval = 5f;
		float minActivePaintDelta = 0.05f;
		float maxPaintRemaining = 0.9f;
		float lastIntervalPaintLevel = percentPaintRemaining;

		float positiveReinforcement1Level = 0.8f;
		bool positiveReinforcement1Given = false;

		float positiveReinforcement2Level = 0.3f;
		bool positiveReinforcement2Given = false;

		while ( !windowCleaned ) 
		{
			percentPaintRemaining = paintHandler.GetPaintLevel();
			overallTimeElapsed += Time.deltaTime;
			intervalTimeElapsed += Time.deltaTime;

			// `minCleanPercentage` is compared with that fraction, so it has to be set as one, not
			// as a percent.
			if( percentPaintRemaining <= minCleanPercentage ) 
			{
				_logger.Log( "Window cleaned: " + (percentPaintRemaining * 100f).ToString( "F2" ) + "% paint remaining" );
				windowCleaned = true;
			}
			// Check if the maximum cleaning time has expired
			else if( overallTimeElapsed >= maxCleaningTime ) 
			{
				_logger.Log( "Window cleaned. Maximum cleaning time of " + maxCleaningTime.ToString( "F2" ) + " elapsed. " + (percentPaintRemaining * 100f).ToString( "F2" ) + "% paint remaining" );
				windowCleaned = true;
			}
			// Check to see if we're still making progress
			else if( intervalTimeElapsed >= paintCheckInterval )
			{
				intervalTimeElapsed = 0f;
				float deltaPaintCleaned = lastIntervalPaintLevel - percentPaintRemaining;
				if( deltaPaintCleaned < minActivePaintDelta && percentPaintRemaining < maxPaintRemaining ) 
				{
					_logger.Log( "Window cleaned: " + (percentPaintRemaining * 100f).ToString( "F2" ) + "% remaining. Only " + (deltaPaintCleaned * 100f).ToString( "F2" ) + "% paint cleaned in the last " + paintCheckInterval.ToString( "F2" ) + " seconds" );
					windowCleaned = true;
				}
				// The baseline moves on at every check, whether or not progress was made.
				lastIntervalPaintLevel = percentPaintRemaining;
			}
			// Check to see if we're made enough progress for positive feedback
			else if( percentPaintRemaining <= positiveReinforcement1Level && !positiveReinforcement1Given )
			{
				_logger.Log( "Positive reinforcement given. " + ((1f-positiveReinforcement1Level) * 100f).ToString("F2") + "% paint cleaned" );
				positiveReinforcement1Given = true;
				// Not yielded, so checking continues while the line plays.
				StartCoroutine( botleyController.PlayDialog( lookingGood ) );
			}
			else if( percentPaintRemaining <= positiveReinforcement2Level && !positiveReinforcement2Given )
			{
				_logger.Log( "Positive reinforcement given. " + ((1f-positiveReinforcement2Level) * 100f).ToString("F2") + "% paint cleaned" );
				positiveReinforcement2Given = true;
				StartCoroutine( botleyController.PlayDialog( almostThere ) );
			}

			yield return null;
		}

		if (!_firstWindowCleaned) 
		{
			_firstWindowCleaned = true;		
			StartCoroutine (FirstWindowCleaned ());
		} 
		else 
		{
			StartCoroutine (SecondWindowCleaned ());
		}
	}//End WaitForWindowCleaned

	IEnumerator FirstWindowCleaned()
	{
		// `Idle` comes first so `Update` stops moving the sponge before it is faded and parked.
		_calibrationState = CalibrationState.Idle;
		// Measured before `CallMrClean`. For example, a level of 0.15 gives 0.85.
		_firstWindowCleanAmount = 1f - paintHandler.GetPaintLevel ();
		paintHandler.CallMrClean ();

		StartCoroutine (botleyController.PlayDialog (greatJob));

		yield return StartCoroutine (ShowObject(sponge, false));

		sponge.transform.position = new Vector3 (0f, -454, -2);

		// `greatJob` was started without waiting, so this holds the sequence until it finishes.
		while (botleyController.speaking) 
		{
			yield return null;
		}

		yield return new WaitForSeconds (delayPreBootleCatch);

		yield return StartCoroutine (botleyController.PlayDialog (theresABootle));

		botleyController.ShowSurprisedEmotion (true);	

		_logger.Log( "Release first bootle" );
		bootle1Controller.speed = 500f;
		bootle1Controller.MinGiggleInterval = 0.2f;
		bootle1Controller.MaxGiggleInterval = 1.5f;
		bootle1Controller.StartGiggling();
		// The integer overload of `Random.Range` excludes its maximum, so the first argument is
		// between 500 and 749.
		bootle1Controller.KeepMoving(Random.Range(500, 750), -755, 755, 400, -350);

		// Mirrors the hand sprite for the right hand, as the sponge is mirrored.
		hand.transform.localScale = _rightHandActive ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);

		yield return StartCoroutine (ShowObject (hand, true));

		_calibrationState = CalibrationState.FirstBootle;

		// The catch is detected by the bootle controller clearing `visible`; this only waits for
		// it.
		while (bootle1Controller.visible) 
		{
			yield return null;
		}
				
		_logger.Log( "First bootle caught. Position: X:" + bootle1Controller.gameObject.transform.position.x + " Y:" + bootle1Controller.gameObject.transform.position.y );

		_calibrationState = CalibrationState.Idle;
			
		botleyController.ShowNeutralEmotion ();

		yield return StartCoroutine( ShowObject( hand, false ) );
			
		hand.transform.position = new Vector3 (0f, -454, -2);

		bootle1Controller.gameObject.SetActive (false);
			
		// Not awaited: the painters arrive while this dialog plays, and the later `speaking` loop
		// waits for it to end.
		StartCoroutine( botleyController.PlayDialog( windowCleaned ) );

		yield return new WaitForSeconds (delayPaintersArrive);

		// Painters start one at a time, `delayBetweenPainters` apart, and are later stopped in the
		// same order.
		foreach (PainterBootleController painter in painterBootleControllers) 
		{
			painter.StartPainting ();
			yield return new WaitForSeconds (delayBetweenPainters);
		}

		while (botleyController.speaking) 
		{
			yield return null;
		}

		surpriseSFX.Play();
		botleyController.ShowSurprisedEmotion(true);

		foreach (PainterBootleController painter in painterBootleControllers) 
		{
			painter.StopPainting ();
			yield return new WaitForSeconds(delayBetweenPainters);
		}

		yield return new WaitForSeconds( delayPaintedAgainReaction );
		botleyController.ShowNeutralEmotion ();
		yield return StartCoroutine( botleyController.PlayDialog( paintedAgain ) );

		yield return new WaitForSeconds (delayCleanAnotherWindow);

		yield return StartCoroutine (botleyController.PlayDialog (useTheOtherHand));

		// Flips the sponge toward the other hand. Detection sets the scale again once a hand is
		// picked.
		Vector3 scale = sponge.transform.localScale;
		scale.x *= -1;
		sponge.transform.localScale = scale;
		yield return StartCoroutine (ShowObject ( sponge, true ));

		_calibrationState = CalibrationState.SecondHandDetection;
		// Taken after the painters have repainted, so the second amount counts only what this
		// round removes. For example, 0.7 here and 0.1 at the end gives 0.6.
		_secondPaintMaxLevel = paintHandler.GetPaintLevel ();

		_logger.Log( "Start second hand calibration" );

		// `_firstWindowCleaned` is now true, so this wait ends in `SecondWindowCleaned`.
		StartCoroutine ( WaitForWindowToBeCleaned () );
	}//End FirstWindowCleaned

	IEnumerator SecondWindowCleaned()
	{
		_calibrationState = CalibrationState.Idle;
		// Must come before `CalibrateDominantHand`, which reads both amounts.
		_secondWindowCleanAmount = _secondPaintMaxLevel - paintHandler.GetPaintLevel ();
		CalibrateDominantHand ();

		_logger.Log( "Right: Max Reach: " + _rParams.reach.ToString("F3") + " Max Shoulder Abduction: " + _rParams.shoulderAbduction.ToString("F3") +
					 " Max Shoulder Flexion: " + _rParams.shoulderFlexion.ToString("F3") + " Max Elbow Extension " + _rParams.elbowExtension.ToString("F3") + 
					 " Min Elbow Flexion " + _rParams.elbowFlexion.ToString("F3") );

		_logger.Log( "Left: Max Reach: " + _lParams.reach.ToString("F3") + " Max Shoulder Abduction: " + _lParams.shoulderAbduction.ToString("F3") +
					 " Max Shoulder Flexion: " + _lParams.shoulderFlexion.ToString("F3") + " Max Elbow Extension " + _lParams.elbowExtension.ToString("F3") + 
					 " Min Elbow Flexion " + _lParams.elbowFlexion.ToString("F3") );

		paintHandler.CallMrClean ();

		// Not awaited, so the fade runs alongside the `greatJob` dialog.
		StartCoroutine( ShowObject ( sponge, false ) );

		yield return StartCoroutine (botleyController.PlayDialog (greatJob));

		yield return new WaitForSeconds (delayPreBootleCatch);

		yield return StartCoroutine (botleyController.PlayDialog (theresABootle));
		botleyController.ShowSurprisedEmotion (true);

		_logger.Log( "Release second bootle" );
		bootle2Controller.speed = 500f;
		bootle2Controller.MinGiggleInterval = 0.2f;
		bootle2Controller.MaxGiggleInterval = 1.5f;
		bootle2Controller.StartGiggling();
		bootle2Controller.KeepMoving(Random.Range(500, 750), -755, 755, 400, -350);

		hand.transform.localScale = _rightHandActive ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);

		yield return StartCoroutine (ShowObject (hand, true));

		_calibrationState = CalibrationState.SecondBootle;

		while (bootle2Controller.visible) 
		{
			yield return null;
		}
			
		_logger.Log( "Second bootle caught. Position: X:" + bootle2Controller.gameObject.transform.position.x + " Y:" + bootle2Controller.gameObject.transform.position.y );

		_calibrationState = CalibrationState.Idle;

		botleyController.ShowNeutralEmotion ();

		yield return StartCoroutine( ShowObject( hand, false ) );

		hand.transform.position = new Vector3 (0f, -454, -2);

		bootle2Controller.gameObject.SetActive (false);

		yield return StartCoroutine (botleyController.PlayDialog (thankYou));

		sceneFader.Fade(1f);
		while (sceneFader.fading) 
		{
			yield return null;
		}

		_logger.Log( "PlayerCalibrationSceneManager complete" );
		Application.Quit();
	}//End SecondWindowCleaned

	#endregion Coroutines

	/// <summary>
	/// Only logs; nothing is stored. The first hand is taken as dominant unless the hands differed
	/// and the second cleared more than 20% more, relative to the first. For example, 0.5 then 0.65
	/// gives (0.65 - 0.5) / 0.5 = 0.3, which is over 0.2, so the second hand is logged as dominant.
	/// </summary>
	void CalibrateDominantHand()
	{
		float threshold = 0.2f;

		if (_firstHandUsed == HandType.Right) 
		{
			_logger.Log( "Player used right hand first; assuming that's dominant" );
		} 
		else 
		{
			_logger.Log( "Player used left hand first; assuming that's dominant" );
		}

		float percentDiff = ((_secondWindowCleanAmount) - _firstWindowCleanAmount) / _firstWindowCleanAmount;

		if (_firstHandUsed != _secondHandUsed && percentDiff > threshold) 
		{
			if (_secondHandUsed == HandType.Right) 
			{
				_logger.Log( "Wrong. " + percentDiff + " more paint cleared with the right hand; it's dominant" );
			} 
			else 
			{
				_logger.Log ("Wrong. " + percentDiff + " more paint cleared with the left hand; it's dominant");
			}
		}
	}//End CalibrateDominantHand

	/// <summary>
	/// Called each sampling frame for the right arm. `elbowExtension` keeps the largest
	/// elbow-flexion reading, and `elbowFlexion` keeps the smallest reading, skipping zeros.
	/// </summary>
	void UpdateMaxParamsR()
	{
		if (KinectData.instance.GetReachR (1) > _rParams.reach) 
		{
			_rParams.reach = KinectData.instance.GetReachR (1);
		}

		if (KinectData.instance.GetShoulderAbductionR (1) > _rParams.shoulderAbduction) 
		{
			_rParams.shoulderAbduction = KinectData.instance.GetShoulderAbductionR (1);
		}

		if (KinectData.instance.GetShoulderFlexionR (1) > _rParams.shoulderFlexion) 
		{
			_rParams.shoulderFlexion = KinectData.instance.GetShoulderFlexionR (1);
		}

		if (KinectData.instance.GetElbowFlexionR (1) > _rParams.elbowExtension) 
		{
			_rParams.elbowExtension = KinectData.instance.GetElbowFlexionR (1);
		}

		if (KinectData.instance.GetElbowFlexionR (1) < _rParams.elbowFlexion && KinectData.instance.GetElbowFlexionR (1) != 0) 
		{
			_rParams.elbowFlexion = KinectData.instance.GetElbowFlexionR (1);
		}
	}//End UpdateMaxParamsR

	/// <summary>
	/// Same update as `UpdateMaxParamsR`, reading the left arm into `_lParams`.
	/// </summary>
	void UpdateMaxParamsL()
	{
		if (KinectData.instance.GetReachL (1) > _lParams.reach) 
		{
			_lParams.reach = KinectData.instance.GetReachL (1);
		}

		if (KinectData.instance.GetShoulderAbductionL (1) > _lParams.shoulderAbduction) 
		{
			_lParams.shoulderAbduction = KinectData.instance.GetShoulderAbductionL (1);
		}

		if (KinectData.instance.GetShoulderFlexionL (1) > _lParams.shoulderFlexion) 
		{
			_lParams.shoulderFlexion = KinectData.instance.GetShoulderFlexionL (1);
		}

		if (KinectData.instance.GetElbowFlexionL (1) > _lParams.elbowExtension) 
		{
			_lParams.elbowExtension = KinectData.instance.GetElbowFlexionL (1);
		}

		if (KinectData.instance.GetElbowFlexionL (1) < _lParams.elbowFlexion && KinectData.instance.GetElbowFlexionL (1) != 0) 
		{
			_lParams.elbowFlexion = KinectData.instance.GetElbowFlexionL (1);
		}
	}//End UpdateMaxParamsL
}//End PowerWasherSceneManager
