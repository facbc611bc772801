/*
 * Wraps a BBBInterface.Client component in a scene-wide singleton and exposes per-player body
 * readings, game-session calls and colour-block tracking. Most body getters first switch on the
 * matching Client Enable flag for both players. When the requested player is not found, they fall
 * back to zero or a fixed default. When EnableHandSpeed(true) has been called, Update samples
 * absolute hand positions every half second to derive hand speeds. InitColourProfiles must run
 * before GetBlocks, GetColourInHand or the stack methods, because the four profiles stay null
 * until then. Detected blocks are grouped into stacks by x/z proximity and sorted by y, and a
 * stack is reported only after it has matched across several consecutive calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using BBBInterface;
using System;
using System.Xml.Serialization;


public class KinectData : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake to run; every later copy destroys its own GameObject, so readers can
	/// rely on a single instance.
	/// </summary>
	public static KinectData instance;

	/// <summary>
	/// Fetched from the same GameObject in Awake. Update checks it, but the public methods use it
	/// without a null check, so they require the component to be present.
	/// </summary>
	private BBBInterface.Client kinect;

	public bool okGo;

	/// <summary>
	/// These four profiles are created and registered once in InitColourProfiles and shared by
	/// GetBlocks, GetColourInHand and both stack methods.
	/// </summary>
	private BBBInterface.ColourProfile redProfile;
	private BBBInterface.ColourProfile greenProfile;
	private BBBInterface.ColourProfile blueProfile;
	private BBBInterface.ColourProfile yellowProfile;
	/// <summary>
	/// Latches to true on the first InitColourProfiles call, so the profiles are added to the
	/// client only once.
	/// </summary>
	private bool _colourTrackingInitialized;

    /// <summary>
    /// These persistent per-player stack lists survive between calls, which lets UpdateBlockStacks
    /// count how many consecutive calls each stack has been seen or missed.
    /// </summary>
    List<BlockStack> _P1BlockStacks = new List<BlockStack>();
    List<BlockStack> _P2BlockStacks = new List<BlockStack>();

    /// <summary>
    /// Only the surviving first instance fetches the client and is kept across scene loads.
    /// </summary>
    void Awake()
	{
		// Make sure only one instance of this object exists in a scene.
		if (instance == null) 
		{
			instance = this;
			kinect = transform.GetComponent<BBBInterface.Client> ();
			DontDestroyOnLoad(gameObject);
		} 
		else 
		{
			Destroy(gameObject);
		}
	}

    // Update is called once per frame
    void Update()
    {
		// Unity's bool conversion on a Component is false when it is missing or destroyed, so a
		// scene without the client skips all per-frame work.
		if (kinect) {

			if(!kinect.PlayerIDView)
			{
				// Runs every frame while the view is unassigned, so a PlayerVideo object created
				// later is still picked up.
				kinect.PlayerIDView = GameObject.Find ("PlayerVideo");
			}

			if (_handSpeedEnabled) {
				UpdateHandSpeed ();
			}
		}
    }


	public string GetPlayerID(int player)
	{
		// Only 2 selects player two; any other value, including 0 or 3, reads player one.
		if (player == 2)
			return kinect.P2ProfileID.ToString ();
		else
			return kinect.P1ProfileID.ToString ();
	}

	public bool GetRightHanded(int player)
	{
		if (player == 2)
			return kinect.P2RightHandDominant;
		else
			return kinect.P1RightHandDominant;
	}

	public void SetMultiplayer(bool flag)
	{
		// NumPlayers is written only when it differs, so repeated calls with the same flag leave
		// the client untouched.
		if (flag) {
			if (kinect.NumPlayers != 2)
				kinect.NumPlayers = 2;
		} else {
			if (kinect.NumPlayers != 1)
				kinect.NumPlayers = 1;
		}
	}

	public bool GetMultiplayer()
	{
		if (kinect.NumPlayers == 2)
			return true;
		else
			return false;
	}
		

	public void StartGame()
	{
		Debug.Log ("Start time tracking");
		kinect.StartGamePlay ();
	}

	public void PauseGame()
	{
		kinect.PauseGamePlay ();
	}

	public void ResumeGame()
	{
		kinect.ResumeGamePlay ();
	}

	public void EndGame()
	{
		Debug.Log ("End time tracking");
		kinect.EndGamePlay ();
	}

	/// <summary>
	/// Both players are credited with the same coin count, and player two only when the client is
	/// in two-player mode.
	/// </summary>
	public void AwardCoins(int coins)
	{
		kinect.NumberOfCoinsP1Collected (coins);
		if (kinect.NumPlayers == 2) {
			kinect.NumberOfCoinsP2Collected (coins);
		}
	}
	/// <summary>
	/// The local positions are hand minus shoulder, so this is true when either hand is above its
	/// shoulder. An unfound player yields two zero vectors and therefore false.
	/// </summary>
	public bool HandRaised (int player)
	{
		return (instance.GetLocalHandPosR (player).y > 0|| instance.GetLocalHandPosL(player).y > 0 );
	}

	/// <summary>
	/// Returns the right hand relative to the right shoulder. For example, hand (0.3, 1.4, 2.0)
	/// minus shoulder (0.2, 1.3, 2.1) gives (0.1, 0.1, -0.1). Any player other than 1 or 2, or a
	/// player not currently found, gives Vector3.zero.
	/// </summary>
	public Vector3 GetLocalHandPosR(int player)
	{
		if (!kinect.EnableHandP1)
			kinect.EnableHandP1 = true;
		if (!kinect.EnableHandP2)
			kinect.EnableHandP2 = true;
		
		if (player == 1 && kinect.P1Found) {
			return (kinect.P1AbsRHand - kinect.P1AbsRShoulder);

		} else if (player == 2 && kinect.P2Found) {
			return (kinect.P2AbsRHand - kinect.P2AbsRShoulder);
		}
		return Vector3.zero;
	}

	public Vector3 GetLocalHandPosL(int player)
	{
		if (!kinect.EnableHandP1)
			kinect.EnableHandP1 = true;
		if (!kinect.EnableHandP2)
			kinect.EnableHandP2 = true;

		if (player == 1 && kinect.P1Found) {
			return (kinect.P1AbsLHand - kinect.P1AbsLShoulder);
			
		} else if (player == 2 && kinect.P2Found) {
			return (kinect.P2AbsLHand - kinect.P2AbsLShoulder);
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Returns the client's screen-space hand point, converted with an explicit cast. The enable
	/// and fallback rules are the same as for the absolute getters.
	/// </summary>
	public Vector3 GetHandScreenPosR(int player)
	{
		if (!kinect.EnableHandP1)
			kinect.EnableHandP1 = true;
		if (!kinect.EnableHandP2)
			kinect.EnableHandP2 = true;

		if (player == 1 && kinect.P1Found) {
			return (Vector3)kinect.P1RHand;

		} else if (player == 2 && kinect.P2Found) {
			return (Vector3)kinect.P2RHand;
		}
		return Vector3.zero;
	}

	public Vector3 GetHandScreenPosL(int player)
	{
		if (!kinect.EnableHandP1)
			kinect.EnableHandP1 = true;
		if (!kinect.EnableHandP2)
			kinect.EnableHandP2 = true;

		if (player == 1 && kinect.P1Found) {
			return (Vector3)kinect.P1LHand;

		} else if (player == 2 && kinect.P2Found) {
			return (Vector3)kinect.P2LHand;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// These absolute positions are the ones sampled for hand speed and compared against block
	/// positions in GetColourInHand.
	/// </summary>
	public Vector3 GetHandPosR(int player)
	{
		if (!kinect.EnableHandP1)
			kinect.EnableHandP1 = true;
		if (!kinect.EnableHandP2)
			kinect.EnableHandP2 = true;
		
		if (player == 1 && kinect.P1Found) {
			return kinect.P1AbsRHand;
			
		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2AbsRHand;
		}
		return Vector3.zero;
	}

	public Vector3 GetHandPosL(int player)
	{
		if (!kinect.EnableHandP1)
			kinect.EnableHandP1 = true;
		if (!kinect.EnableHandP2)
			kinect.EnableHandP2 = true;
		
		if (player == 1 && kinect.P1Found) {
			return kinect.P1AbsLHand;
			
		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2AbsLHand;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// No Enable flag is set here, and 1 is returned when the player is not found, giving callers a
	/// non-zero default to divide by.
	/// </summary>
	public float GetMaxReachR(int player)
	{
		float reach = 1;
		if (player == 1 && kinect.P1Found) {
			reach = kinect.P1ReachRMax;
		} else if (player == 2 && kinect.P2Found) {
			reach = kinect.P2ReachRMax;
		}
		return reach;
	}

	public float GetMaxReachL(int player)
	{
		float reach = 1;
		if (player == 1 && kinect.P1Found) {
			reach = kinect.P1ReachLMax;
		} else if (player == 2 && kinect.P2Found) {
			reach = kinect.P2ReachLMax;
		}
		return reach;
	}

	/// <summary>
	/// Returns 0, not a default reach, when the player is missing.
	/// </summary>
	public float GetReachR(int player)
	{
		if (!kinect.EnableReachP1)
			kinect.EnableReachP1 = true;
		if (!kinect.EnableReachP2)
			kinect.EnableReachP2 = true;
		
		if (player == 1 && kinect.P1Found) {
			return kinect.P1RReach;

		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2RReach;
		}
		return 0;
	}

	public float GetReachL(int player)
	{
		if (!kinect.EnableReachP1)
			kinect.EnableReachP1 = true;
		if (!kinect.EnableReachP2)
			kinect.EnableReachP2 = true;

		if (player == 1 && kinect.P1Found) {
			return kinect.P1LReach;

		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2LReach;
		}
		return 0;
	}

	public Vector3 GetShoulderScreenPosR(int player)
	{
		if (!kinect.EnableShoulderP1)
			kinect.EnableShoulderP1 = true;
		if (!kinect.EnableShoulderP2)
			kinect.EnableShoulderP2 = true;

		if (player == 1 && kinect.P1Found) {
			return (Vector3)kinect.P1RShoulder;

		} else if (player == 2 && kinect.P2Found) {
			return (Vector3)kinect.P2RShoulder;
		}
		return Vector3.zero;
	}

	public Vector3 GetShoulderScreenPosL(int player)
	{
		if (!kinect.EnableShoulderP1)
			kinect.EnableShoulderP1 = true;
		if (!kinect.EnableShoulderP2)
			kinect.EnableShoulderP2 = true;

		if (player == 1 && kinect.P1Found) {
			return (Vector3)kinect.P1LShoulder;

		} else if (player == 2 && kinect.P2Found) {
			return (Vector3)kinect.P2LShoulder;
		}
		return Vector3.zero;
	}

	public Vector3 GetShoulderPosR(int player)
	{
		if (!kinect.EnableShoulderP1)
			kinect.EnableShoulderP1 = true;
		if (!kinect.EnableShoulderP2)
			kinect.EnableShoulderP2 = true;

		if (player == 1 && kinect.P1Found) {
			return kinect.P1AbsRShoulder;

		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2AbsRShoulder;
		}
		return Vector3.zero;
	}

	public Vector3 GetShoulderPosL(int player)
	{
		if (!kinect.EnableShoulderP1)
			kinect.EnableShoulderP1 = true;
		if (!kinect.EnableShoulderP2)
			kinect.EnableShoulderP2 = true;

		if (player == 1 && kinect.P1Found) {
			return kinect.P1AbsLShoulder;

		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2AbsLShoulder;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Right lean minus left lean, so a positive result means the right reading is larger. Returns
	/// 0 for an unfound player.
	/// </summary>
	public float GetLean(int player)
	{
		if (!kinect.EnableLeanP1)
			kinect.EnableLeanP1 = true;
		if (!kinect.EnableLeanP2)
			kinect.EnableLeanP2 = true;
		
		float lean = 0;
		if (player == 1 && kinect.P1Found) {
			lean = (kinect.P1RLean - kinect.P1LLean);

		} else if (player == 2 && kinect.P2Found) {
			lean = (kinect.P2RLean - kinect.P2LLean);
		}
		return lean;
	}

	/// <summary>
	/// Divides the lean difference by the smaller of the two per-side maxima, then clamps the
	/// result to [-1, 1]. For example, RLean 10, LLean 2, LeanLMax 20 and LeanRMax 16 give 8 / 16 =
	/// 0.5.
	/// </summary>
	public float GetNormalisedLean(int player)
	{
		if (!kinect.EnableLeanP1)
			kinect.EnableLeanP1 = true;
		if (!kinect.EnableLeanP2)
			kinect.EnableLeanP2 = true;

		float normLean = 0;
		float maxLean = 1;
		if (player == 1 && kinect.P1Found) {

			maxLean = Mathf.Min(kinect.P1LeanLMax, kinect.P1LeanRMax);
			// A zero, NaN or infinite maximum is replaced by 15 before dividing. With that
			// divisor, a difference of 30 gives 2, which the clamp reduces to 1.
			if (maxLean == 0 || float.IsNaN(maxLean) || float.IsInfinity(maxLean))
				maxLean = 15;
			
			normLean = (kinect.P1RLean - kinect.P1LLean)/maxLean;

		} else if (player == 2 && kinect.P2Found) {

			maxLean = Mathf.Min(kinect.P2LeanLMax, kinect.P2LeanRMax);
			if (maxLean == 0 || float.IsNaN(maxLean) || float.IsInfinity(maxLean))
				maxLean = 15;
			
			normLean = (kinect.P2RLean - kinect.P2LLean)/maxLean;
		}


		// This catches NaN lean readings that pass through the division, so callers always get a
		// finite value in [-1, 1].
		if(float.IsNaN(normLean) || float.IsInfinity(normLean))
			normLean = 0;

		normLean = Mathf.Clamp (normLean, -1, 1);
			
		return normLean;
	}
		
	/// <summary>
	/// Divides the current angle by the player's recorded maximum, falling back to 180 when that
	/// maximum is not positive; for example, 90 / 120 = 0.75. The result is not clamped, so it can
	/// exceed 1. An unfound player gives 0 / 180 = 0.
	/// </summary>
	public float GetNormalisedShoulderFlexionR(int player)
	{

		if (!kinect.EnableShoulderFlexionP1)
			kinect.EnableShoulderFlexionP1 = true;
		if (!kinect.EnableShoulderFlexionP2)
			kinect.EnableShoulderFlexionP2 = true;

		float normShoulderFlexion = 0;
		float shoulderFlexionMax = 180;

		if (player == 1 && kinect.P1Found) {
			shoulderFlexionMax = kinect.P1ShoulderFlexionRMax;
			normShoulderFlexion = kinect.P1RShoulderFlexion;

		} else if (player == 2 && kinect.P2Found) {
			shoulderFlexionMax = kinect.P2ShoulderFlexionRMax;
			normShoulderFlexion = kinect.P2RShoulderFlexion;
		}

		if (shoulderFlexionMax <= 0) {
			shoulderFlexionMax = 180;
		}

		return normShoulderFlexion/shoulderFlexionMax;
	}

	public float GetNormalisedShoulderFlexionL(int player)
	{
		if (!kinect.EnableShoulderFlexionP1)
			kinect.EnableShoulderFlexionP1 = true;
		if (!kinect.EnableShoulderFlexionP2)
			kinect.EnableShoulderFlexionP2 = true;

		float normShoulderFlexion = 0;
		float shoulderFlexionMax = 180;

		if (player == 1 && kinect.P1Found) {
			shoulderFlexionMax = kinect.P1ShoulderFlexionLMax;
			normShoulderFlexion = kinect.P1LShoulderFlexion;

		} else if (player == 2 && kinect.P2Found) {
			shoulderFlexionMax = kinect.P2ShoulderFlexionLMax;
			normShoulderFlexion = kinect.P2LShoulderFlexion;
		}

		if (shoulderFlexionMax <= 0) {
			shoulderFlexionMax = 180;
		}

		return normShoulderFlexion/shoulderFlexionMax;
	}

	/// <summary>
	/// Raw angle with no Enable flag set, so it only updates once a normalised flexion getter has
	/// enabled tracking.
	/// </summary>
	public float GetShoulderFlexionR(int player)
	{
		if (player == 1 && kinect.P1Found) {
			return kinect.P1RShoulderFlexion;
		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2RShoulderFlexion;
		}
		return 0;
	}

	public float GetShoulderFlexionL(int player)
	{
		if (player == 1 && kinect.P1Found) {
			return kinect.P1LShoulderFlexion;
		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2LShoulderFlexion;
		}
		return 0;
	}

	/// <summary>
	/// A non-positive recorded maximum falls back to 90, not the initial 180; for example, 45 then
	/// gives 0.5. A NaN angle returns 0 before the division.
	/// </summary>
	public float GetNormalisedShoulderAbductionR(int player)
	{
		
		if (!kinect.EnableShoulderAbductionP1)
			kinect.EnableShoulderAbductionP1 = true;
		if (!kinect.EnableShoulderAbductionP2)
			kinect.EnableShoulderAbductionP2 = true;

		float normShoulderAbduction = 0;
		float shoulderAbductionMax = 180;

		if (player == 1 && kinect.P1Found) {
			shoulderAbductionMax = kinect.P1ShoulderAbductionRMax;
			normShoulderAbduction = kinect.P1RShoulderAbduction;

		} else if (player == 2 && kinect.P2Found) {
			shoulderAbductionMax = kinect.P2ShoulderAbductionRMax;
			normShoulderAbduction = kinect.P2RShoulderAbduction;
		}

		if (shoulderAbductionMax <= 0) {
			shoulderAbductionMax = 90;
		}
		if (float.IsNaN (normShoulderAbduction)) {
			return 0;
		}
		return normShoulderAbduction/ shoulderAbductionMax;
	}

	public float GetNormalisedShoulderAbductionL(int player)
	{
		if (!kinect.EnableShoulderAbductionP1)
			kinect.EnableShoulderAbductionP1 = true;
		if (!kinect.EnableShoulderAbductionP2)
			kinect.EnableShoulderAbductionP2 = true;

		float normShoulderAbduction = 0;
		float shoulderAbductionMax = 180;

		if (player == 1 && kinect.P1Found) {
			shoulderAbductionMax = kinect.P1ShoulderAbductionLMax;
			normShoulderAbduction = kinect.P1LShoulderAbduction;

		} else if (player == 2 && kinect.P2Found) {
			shoulderAbductionMax = kinect.P2ShoulderAbductionLMax;
			normShoulderAbduction = kinect.P2LShoulderAbduction;
		}
		Debug.Log (shoulderAbductionMax);
		if (shoulderAbductionMax <= 0) {
			shoulderAbductionMax = 90;
		}
		if (float.IsNaN (normShoulderAbduction)) {
			return 0;
		}
		return normShoulderAbduction/ shoulderAbductionMax;
	}


	public float GetShoulderAbductionR(int player)
	{
		if (!kinect.EnableShoulderAbductionP1)
			kinect.EnableShoulderAbductionP1 = true;
		if (!kinect.EnableShoulderAbductionP2)
			kinect.EnableShoulderAbductionP2 = true;

		if (player == 1 && kinect.P1Found) {
			return kinect.P1RShoulderAbduction;
		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2RShoulderAbduction;
		}
		return 0;
	}

	public float GetShoulderAbductionL(int player)
	{
		if (!kinect.EnableShoulderAbductionP1)
			kinect.EnableShoulderAbductionP1 = true;
		if (!kinect.EnableShoulderAbductionP2)
			kinect.EnableShoulderAbductionP2 = true;

		if (player == 1 && kinect.P1Found) {
			return kinect.P1LShoulderAbduction;
		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2LShoulderAbduction;
		}
		return 0;
	}

	/// <summary>
	/// The divisor comes from the elbow extension maximum, with the same fallback to 90 and
	/// NaN-to-0 rules as abduction.
	/// </summary>
	public float GetNormalisedElbowFlexionR(int player)
	{
		if (!kinect.EnableElbowFlexionExtensionP1)
			kinect.EnableElbowFlexionExtensionP1 = true;
		if (!kinect.EnableElbowFlexionExtensionP2)
			kinect.EnableElbowFlexionExtensionP2 = true;

		float normElbowFlexion = 0;
		float elbowFlexionMax = 180;

		if (player == 1 && kinect.P1Found) {
			elbowFlexionMax = kinect.P1ElbowExtensionRMax;
			normElbowFlexion = kinect.P1RElbowFlexionExtension;

		} else if (player == 2 && kinect.P2Found) {
			elbowFlexionMax = kinect.P2ElbowExtensionRMax;
			normElbowFlexion = kinect.P2RElbowFlexionExtension;
		}

		if (elbowFlexionMax <= 0) {
			elbowFlexionMax = 90;
		}
		if (float.IsNaN(normElbowFlexion)) {
			return 0;
		}
		return normElbowFlexion / elbowFlexionMax;
	}

	public float GetNormalisedElbowFlexionL(int player)
	{
		if (!kinect.EnableElbowFlexionExtensionP1)
			kinect.EnableElbowFlexionExtensionP1 = true;
		if (!kinect.EnableElbowFlexionExtensionP2)
			kinect.EnableElbowFlexionExtensionP2 = true;

		float normElbowFlexion = 0;
		float elbowFlexionMax = 180;

		if (player == 1 && kinect.P1Found) {
			elbowFlexionMax = kinect.P1ElbowExtensionLMax;
			normElbowFlexion = kinect.P1LElbowFlexionExtension;

		} else if (player == 2 && kinect.P2Found) {
			elbowFlexionMax = kinect.P2ElbowExtensionLMax;
			normElbowFlexion = kinect.P2LElbowFlexionExtension;
		}

		if (elbowFlexionMax <= 0) {
			elbowFlexionMax = 90;
		}
		if (float.IsNaN(normElbowFlexion)) {
			return 0;
		}
		return normElbowFlexion / elbowFlexionMax;
	}

	/// <summary>
	/// Raw elbow angle with NaN mapped to 0. An unfound player also gives 0.
	/// </summary>
	public float GetElbowFlexionR(int player)
	{
		if (!kinect.EnableElbowFlexionExtensionP1)
			kinect.EnableElbowFlexionExtensionP1 = true;
		if (!kinect.EnableElbowFlexionExtensionP2)
			kinect.EnableElbowFlexionExtensionP2 = true;

		float elbowFlexion = 0;

		if (player == 1 && kinect.P1Found) {
			elbowFlexion = kinect.P1RElbowFlexionExtension;
			
		} else if (player == 2 && kinect.P2Found) {
			elbowFlexion = kinect.P2RElbowFlexionExtension;
		}

		if(float.IsNaN(elbowFlexion))
		{
			return 0;
		}
		return elbowFlexion;
	}

	public float GetElbowFlexionL(int player)
	{
		if (!kinect.EnableElbowFlexionExtensionP1)
			kinect.EnableElbowFlexionExtensionP1 = true;
		if (!kinect.EnableElbowFlexionExtensionP2)
			kinect.EnableElbowFlexionExtensionP2 = true;

		float elbowFlexion = 0;

		if (player == 1 && kinect.P1Found) {
			elbowFlexion = kinect.P1LElbowFlexionExtension;

		} else if (player == 2 && kinect.P2Found) {
			elbowFlexion = kinect.P2LElbowFlexionExtension;
		}

		if(float.IsNaN(elbowFlexion))
		{
			return 0;
		}
		return elbowFlexion;
	}
	/// <summary>
	/// Returns the absolute base-of-spine position, or Vector3.zero when the player is not found.
	/// </summary>
	public Vector3 GetBodyPos(int player)
	{				
		if (!kinect.EnableSpineP1)
			kinect.EnableSpineP1 = true;
		if (!kinect.EnableSpineP2)
			kinect.EnableSpineP2 = true;

		if (player == 1 && kinect.P1Found) {
			return kinect.P1AbsBaseSpine;

		} else if (player == 2 && kinect.P2Found) {
			return kinect.P2AbsBaseSpine;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Hand speed state: each player's two hands are sampled once more than 0.5 s has accumulated,
	/// and each speed is held unchanged between samples.
	/// </summary>
	float _handSpeedCheckInterval = 0.5f;
	bool _handSpeedEnabled;
	float _elapsedTimeP1HandCheck;
	bool _lastP1HandPosValid;
	float _lP1HandSpeed;
	float _rP1HandSpeed;

	Vector3 _rP1HandLastPos;
	Vector3 _lP1HandLastPos;

	float _elapsedTimeP2HandCheck;
	bool _lastP2HandPosValid;

	Vector3 _rP2HandLastPos;
	Vector3 _lP2HandLastPos;

	float _lP2HandSpeed;
	float _rP2HandSpeed;

	/// <summary>
	/// Enable or disable the calculation of hand movements
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void EnableHandSpeed(bool enable)
	{
		_handSpeedEnabled = enable;
	}

	/// <summary>
	/// When a player is lost, their timer, last-position flag and speeds are reset. This makes the
	/// first sample after the player reappears a fresh baseline rather than a jump from stale
	/// positions.
	/// </summary>
	void UpdateHandSpeed()
	{
		if (!kinect.P1Found) {
			_elapsedTimeP1HandCheck = 0;
			_lastP1HandPosValid = false;
			_lP1HandSpeed = 0;
			_rP1HandSpeed = 0;
		} else {
			_elapsedTimeP1HandCheck += Time.deltaTime;
			UpdateP1HandSpeed();
		}

		if (!kinect.P2Found) {
			_elapsedTimeP2HandCheck = 0;
			_lastP2HandPosValid = false;
			_lP2HandSpeed = 0;
			_rP2HandSpeed = 0;
		} else {
			_elapsedTimeP2HandCheck += Time.deltaTime;
			UpdateP2HandSpeed();
		}
	}

	/// <summary>
	/// Speed is the distance moved since the last sample divided by the actual elapsed time. For
	/// example, 0.3 units over 0.52 s gives about 0.58 units per second. The first sample after a
	/// reset only stores positions, so the speeds stay 0 until the second sample.
	/// </summary>
	void UpdateP1HandSpeed()
	{
		if (_elapsedTimeP1HandCheck > _handSpeedCheckInterval) {
			
			if (_lastP1HandPosValid) {
				float d = Vector3.Distance (_lP1HandLastPos, instance.GetHandPosL (1));
				_lP1HandSpeed = (d / _elapsedTimeP1HandCheck);

				d = Vector3.Distance (_rP1HandLastPos, instance.GetHandPosR (1));
				_rP1HandSpeed = (d / _elapsedTimeP1HandCheck);
			}
			_lP1HandLastPos = instance.GetHandPosL (1);
			_rP1HandLastPos = instance.GetHandPosR (1);
			_lastP1HandPosValid = true;
			// The timer restarts only after a sample, so the next speed covers at least one full
			// interval.
			_elapsedTimeP1HandCheck = 0;
		}
	}

	void UpdateP2HandSpeed()
	{
		if (_elapsedTimeP2HandCheck > _handSpeedCheckInterval) {
			
			if (_lastP2HandPosValid) {
				float d = Vector3.Distance (_lP2HandLastPos, instance.GetHandPosL (2));
				_lP2HandSpeed = (d / _elapsedTimeP2HandCheck);

				d = Vector3.Distance (_rP2HandLastPos, instance.GetHandPosR (2));
				_rP2HandSpeed = (d / _elapsedTimeP2HandCheck);
			}
			_lP2HandLastPos = instance.GetHandPosL (2);
			_rP2HandLastPos = instance.GetHandPosR (2);
			_lastP2HandPosValid = true;
			_elapsedTimeP2HandCheck = 0;
		}
	}

	/// <summary>
	/// Get the left hand speed.
	/// </summary>
	/// <param name="player">The player index staring at 1</param>
	public float GetHandSpeedL(int player)
	{
		// Any player value other than 1 reads player two's speed.
		if (player == 1) {
			return _lP1HandSpeed;
		} else {
			return _lP2HandSpeed;
		}
	}

	/// <summary>
	/// Get the right hand speed.
	/// </summary>
	/// <param name="player">The player index staring at 1</param>
	public float GetHandSpeedR(int player)
	{
		if (player == 1) {
			return _rP1HandSpeed;
		} else {
			return _rP2HandSpeed;
		}
	}

	/// <summary>
	/// Is the hand above the mid spine
	/// </summary>
	public void IsHandAboveMidSpine(int player, out bool rHand, out bool lHand)
	{
		if (!kinect.EnableSpineP1)
			kinect.EnableSpineP1 = true;
		if (!kinect.EnableSpineP2)
			kinect.EnableSpineP2 = true;

		if (!kinect.EnableHandP1)
			kinect.EnableHandP1 = true;
		if (!kinect.EnableHandP2)
			kinect.EnableHandP2 = true;

		rHand = false;
		lHand = false;

		if (player == 1 && kinect.P1Found) {
			 
			if (kinect.P1AbsRHand.y > kinect.P1AbsMidSpine.y) {
				rHand = true;
			}
			if (kinect.P1AbsLHand.y > kinect.P1AbsMidSpine.y) {
				lHand = true;
			}
		}
		else if (player == 2 && kinect.P2Found) {

			if (kinect.P2AbsRHand.y > kinect.P2AbsMidSpine.y) {
				rHand = true;
			}
			if (kinect.P2AbsLHand.y > kinect.P2AbsMidSpine.y) {
				lHand = true;
			}
		}
	}
		

	/// <summary>
	/// Runs once only: later calls return immediately even with different arguments. The client
	/// flags and distances are set first, then the four profiles are added, and
	/// InitializeColourDetection is called last.
	/// </summary>
	public void InitColourProfiles(float blobDistanceFromBody, float blobDistanceFromShoulder, bool enableBlockDetection)
	{
		if (_colourTrackingInitialized) {
			return;
		}
		_colourTrackingInitialized = true;

		kinect.EnableColourTracking = true;
		kinect.EnableBlockDetection = enableBlockDetection;

		kinect.BlobDistanceFromBody = blobDistanceFromBody;
		kinect.BlobDistanceFromShoulder = blobDistanceFromShoulder;

        redProfile = new ColourProfile(new Color(1.0f, 0.0f, 0.0f)); // Red
        greenProfile = new ColourProfile(new Color(0.0f, 1.0f, 0f)); // Green
        // Only green and blue override maxDistance, so red and yellow keep whatever default the
        // profile constructor sets.
        greenProfile.maxDistance = 9500;
        blueProfile = new ColourProfile(new Color(0.0f, 0.0f, 1f)); // Blue
        blueProfile.maxDistance = 11000;
		yellowProfile = new ColourProfile(new Color(1.0f, 1.0f, 0.0f)); // Yellow

		kinect.AddColourProfile(redProfile);
		kinect.AddColourProfile(greenProfile);
		kinect.AddColourProfile(blueProfile);
		kinect.AddColourProfile(yellowProfile);

		kinect.InitializeColourDetection(); 
    }

	/// <summary>
	/// Maps a colour name to its profile. Any unrecognised name, including "red" or different
	/// capitalisation, falls back to the red profile.
	/// </summary>
	public List<Block>GetBlocks(int playerNum, string colourName)
	{
        ColourProfile c = redProfile;
        if (colourName == "blue")
            c = blueProfile;
        if (colourName == "green")
            c = greenProfile;
        if (colourName == "yellow")
            c = yellowProfile;
        if (colourName == "green")
            c = greenProfile;

        List<Block> blocks = new List<Block>();
        if (playerNum == 1)
			blocks = c.GetP1DetectedBlocks();
		else
			blocks = c.GetP2DetectedBlocks(); 

		return blocks;
    }

    public Color GetColourInHandR(int playerNum)
    {
        Vector3 handPos = GetHandPosR(playerNum);
		return GetColourInHand(playerNum, handPos);
    }

    public Color GetColourInHandL(int playerNum)
    {
        Vector3 handPos = GetHandPosL(playerNum);
		return GetColourInHand(playerNum, handPos);
	}

	/// <summary>
	/// Among blocks within 0.2 of the hand, picks the one with the smallest z. For example, blue at
	/// distance 0.1 and z 1.8, and red at distance 0.15 and z 1.6, give red. The strict less-than
	/// means a tie in z keeps the earlier colour in the order blue, red, yellow, green. With no
	/// block in range, the result is the default Color (0, 0, 0, 0).
	/// </summary>
	Color GetColourInHand(int playerNum, Vector3 handPos)
    {
        List<Block> blueBlocks = GetBlocks(playerNum, "blue");
        List<Block> redBlocks = GetBlocks(playerNum, "red");
        List<Block> yellowBlocks = GetBlocks(playerNum, "yellow");
        List<Block> greenBlocks = GetBlocks(playerNum, "green");

		Color c = new Color();
        
        float dist = 0;
		float checkDist = float.MaxValue;
        foreach (Block b in blueBlocks)
        {
			dist = Vector3.Distance(b.RealWorldPositon, handPos);
			if (dist < 0.2)
            {
                if (b.RealWorldPositon.z < checkDist)
                {
					checkDist = b.RealWorldPositon.z;
					c = new Color(0.0f, 0.0f, 1.0f);
                }
            }
        }
        foreach (Block b in redBlocks)
        {
			dist = Vector3.Distance(b.RealWorldPositon, handPos);
			if (dist < 0.2)
			{
				if (b.RealWorldPositon.z < checkDist)
				{
					checkDist = b.RealWorldPositon.z;
					c = new Color(1.0f, 0.0f, 0.0f);
				}
			}
        }
		foreach (Block b in yellowBlocks)
		{
			dist = Vector3.Distance(b.RealWorldPositon, handPos);
			if (dist < 0.2)
			{
				if (b.RealWorldPositon.z < checkDist)
				{
					checkDist = b.RealWorldPositon.z;
					c = new Color(1.0f, 1.0f, 0.0f);
				}
			}
		}
		foreach (Block b in greenBlocks)
		{
			dist = Vector3.Distance(b.RealWorldPositon, handPos);
			if (dist < 0.2)
			{
				if (b.RealWorldPositon.z < checkDist)
				{
					checkDist = b.RealWorldPositon.z;
					c = new Color(0.0f, 1.0f, 0f);
				}
			}
		}
        return c;
    }

    /// <summary>
    /// Builds this call's candidate stacks from fresh detections and merges them into the
    /// persistent list. It returns references to the persistent stacks that are valid. Stacks only
    /// become valid through repeated calls, so this must be called every cycle for the counts to
    /// advance.
    /// </summary>
    public List<BlockStack> GetP1StacksOfBlocks()
    {
		List<BlockStack> stacks = new List<BlockStack>();

		//Stop flickering by waiting a few cycles to confirm the block stack is valid
		List<BlockStack> validStacks = new List<BlockStack>();


		List<Block> redBlocks = redProfile.GetP1DetectedBlocks();
		List<Block> greenBlocks = greenProfile.GetP1DetectedBlocks();
		List<Block> blueBlocks = blueProfile.GetP1DetectedBlocks();
		List<Block> yellowBlocks = yellowProfile.GetP1DetectedBlocks();
        // Colours are added in the order red, green, blue, yellow. This order decides which block
        // founds a stack when several share an x/z position.
        AddBlocksToStacks(stacks, redBlocks, BlockColours.Red);
        AddBlocksToStacks(stacks, greenBlocks, BlockColours.Green);
        AddBlocksToStacks(stacks, blueBlocks, BlockColours.Blue);
        AddBlocksToStacks(stacks, yellowBlocks, BlockColours.Yellow);

		// UpdateBlockStacks mutates _P1BlockStacks in place, and the validity filter below reads
		// the updated list.
		UpdateBlockStacks (stacks, _P1BlockStacks);

		for (int i = 0; i < _P1BlockStacks.Count; i++) {
			if (_P1BlockStacks [i].valid) {
				validStacks.Add (_P1BlockStacks [i]);
			}


		}
        return validStacks;
    }

	public List<BlockStack> GetP2StacksOfBlocks()
	{
		List<BlockStack> stacks = new List<BlockStack>();

		//Stop flickering by waiting a few cycles to confirm the block stack is valid
		List<BlockStack> validStacks = new List<BlockStack>();

		List<Block> redBlocks = redProfile.GetP2DetectedBlocks();
		List<Block> greenBlocks = greenProfile.GetP2DetectedBlocks();
		List<Block> blueBlocks = blueProfile.GetP2DetectedBlocks();
		List<Block> yellowBlocks = yellowProfile.GetP2DetectedBlocks();
		AddBlocksToStacks(stacks, redBlocks, BlockColours.Red);
		AddBlocksToStacks(stacks, greenBlocks, BlockColours.Green);
		AddBlocksToStacks(stacks, blueBlocks, BlockColours.Blue);
		AddBlocksToStacks(stacks, yellowBlocks, BlockColours.Yellow);
		UpdateBlockStacks (stacks, _P2BlockStacks);

		for (int i = 0; i < _P2BlockStacks.Count; i++) {
			if (_P2BlockStacks [i].valid) {
				validStacks.Add (_P2BlockStacks [i]);
			}
		}
		return validStacks;
	}

    /// <summary>
    /// Expands each ColouredBlock by its NumStacked, so the array length equals numBlocks and
    /// follows the stack's y order. For example, red with NumStacked 2 followed by blue with 1
    /// gives [Red, Red, Blue].
    /// </summary>
    public BlockColours[] GetStackColours(BlockStack stack)
    {
        BlockColours[] colours = new BlockColours[stack.numBlocks];

        int index = 0;
        for (int i = 0; i < stack.blocks.Count; i++)
        {
            for(int j=0;j<stack.blocks[i].block.NumStacked;j++)
            {
                colours[index++] = stack.blocks[i].colour;
            }
        }
        return colours;
    }

    /// <summary>
    /// Builds text listing each stack's colours, expanded by NumStacked in the same way as
    /// GetStackColours.
    /// </summary>
    private void PrintStackDetails(List<BlockStack> stacks)
    {
        string output = string.Format("There are {0} stacks.\n", stacks.Count);
        for (int i = 0; i < stacks.Count; i++)
        {
            BlockColours[] colours = new BlockColours[stacks[i].numBlocks];

            int index = 0;
            for (int j = 0; j < stacks[i].blocks.Count; j++)
            {
                for (int k = 0; k < stacks[i].blocks[j].block.NumStacked; k++)
                {
                    colours[index++] = stacks[i].blocks[j].colour;
                }
            }
            output += string.Format("Stack {0}: ", i);
            for (int j = 0; j < colours.Length; j++)
            {
                output += string.Format("{0}, ", colours[j]);
            }
            output += "\n";
        }
    }

    void AddBlocksToStacks(List<BlockStack> stacks, List<Block> blocks, BlockColours colour)
    {
        for (int i = 0; i < blocks.Count; i++)
        {
            AddThisBlockToAStack(stacks, blocks[i], colour);
        }

    }

    //The blocks are aligned in the z plane, so we only need to check x and z
    void AddThisBlockToAStack(List<BlockStack> stacks, Block block, BlockColours colour)
    {
        // A block joins the stack whose base block (blocks[0]) is nearest in x/z, provided the
        // distance is under 0.05. For example, (0.50, 1.20) against a base at (0.52, 1.23) gives
        // about 0.036, so the block joins. The base can change when a block with smaller y is
        // inserted at index 0, which moves the reference point for later blocks.
        float minDist = 0.05f;

        // Both components are assigned before use inside the loop, so the struct needs no
        // initialiser.
        Vector2 b1;
        Vector2 b2 = new Vector2(block.RealWorldPositon.x, block.RealWorldPositon.z);
        float min = float.MaxValue;
        BlockStack checkBlockStack = null;
        bool stackFound = false;
		for (int i = 0; i < stacks.Count; i++)
		{
            //Check the 'base' block of each stack
            b1.x = stacks[i].blocks[0].block.RealWorldPositon.x;
            b1.y = stacks[i].blocks[0].block.RealWorldPositon.z;

            float dist = (b1 - b2).magnitude;
            if (dist < minDist && dist < min)
            {
                min = dist;
                checkBlockStack = stacks[i];
                stackFound = true;
            }
        }
        if (stackFound)
        {
            //This block belongs in a stack, put it in the correct place based on its BW
            InsertBlockInStack(checkBlockStack, block, colour);
        }
        else
        {
            //Create a new stack, there isn't one we can add this block to
            BlockStack blockStack = new BlockStack();
            ColouredBlock cb = new ColouredBlock();
            cb.block = block;
            cb.colour = colour;
            blockStack.blocks.Add(cb);
            blockStack.numBlocks += cb.block.NumStacked;
            stacks.Add(blockStack);
        }
    }

    //Insert this block into a Block Stack
    //Need to maintain the correct order (y axis positions)
    //I.e. A block that is higher up (smaller real world position y) needs to be in index 0
    void InsertBlockInStack(BlockStack stack, Block block, BlockColours colour)
    {
        ColouredBlock cb = new ColouredBlock();
        cb.block = block;
        cb.colour = colour;

        int index = 0;
        for (int i = 0; i < stack.blocks.Count; i++)
        {
            if (cb.block.RealWorldPositon.y < stack.blocks[i].block.RealWorldPositon.y)
            {
                break;
            }
            index++;
        }
        stack.blocks.Insert(index, cb);
        stack.numBlocks += cb.block.NumStacked;
    }

    /// <summary>
    /// Each existing stack is marked unprocessed, then each candidate is matched against it. A
    /// matched stack keeps its existing object, has its lostCount reset, and gains foundCount only
    /// while invalid, becoming valid once foundCount passes 5. An unmatched candidate is appended
    /// as a new entry.
    /// </summary>
    void UpdateBlockStacks(List<BlockStack> potentialStacks, List<BlockStack> currentStacks)
    {
		float foundMax = 5;
		float lostMax = 5;

		for (int i = 0; i < currentStacks.Count; i++) {
			currentStacks [i].processed = false;
		}

		int stackCount = potentialStacks.Count;
		// The count is captured before any appends, so candidates added during this call are never
		// compared with other candidates from the same call.
		int currentCount = currentStacks.Count;

		for (int i = 0; i < stackCount; i++) {
			
			bool foundAMatch = false;

			for (int j = 0; j < currentCount; j++) {
				if (IsThisTheSameStack (potentialStacks [i], currentStacks [j])) {

					foundAMatch = true;
					currentStacks [j].processed = true;
					currentStacks [j].lostCount = 0;

					if (!currentStacks [j].valid) {

						currentStacks [j].foundCount++;

						if (currentStacks [j].foundCount > foundMax) {
							currentStacks [j].valid = true;
						}
					}
					// Each candidate matches at most one existing stack, the first in list order.
					// Several candidates can still match the same existing stack.
					break;
				}
				
			}


			if (!foundAMatch) { //a brand new block!
				potentialStacks [i].processed = true;
				currentStacks.Add (potentialStacks [i]);
			}
		}

		// Stacks not seen this call are handled here. An invalid one is dropped at once, so
		// validity needs consecutive matches. A valid one survives up to 5 missed calls and is
		// removed on the sixth.
		for (int i = 0; i < currentStacks.Count; i++) {
			
			if (!currentStacks [i].processed) {
				if (!currentStacks [i].valid) {
					currentStacks.RemoveAt (i);
					// This steps the index back because RemoveAt shifts the next element into the
					// current slot.
					i--;
				} else {
					currentStacks [i].lostCount++;
					currentStacks [i].foundCount = 0;
					if (currentStacks [i].lostCount > lostMax) {
						currentStacks.RemoveAt (i);
						i--;
					}
				}
			}
		}
    }

    //check if they have the same blocks
    bool IsThisTheSameStack(BlockStack stack1, BlockStack stack2)
    {
        // Stacks match only if they have equal counts, the same colour and NumStacked at every
        // index, and base blocks within 0.05 of each other.
        if (stack1.numBlocks != stack2.numBlocks || stack1.blocks.Count != stack2.blocks.Count)
        {
            return false;
        }

        for (int i = 0; i < stack1.blocks.Count; i++)
        {
            if (stack1.blocks[i].colour != stack2.blocks[i].colour)
            {
                return false;
            }
            if (stack1.blocks[i].block.NumStacked != stack2.blocks[i].block.NumStacked)
            {
                return false;
            }
        }

		float minDist = 0.05f;
		// Unlike the x/z grouping test, this distance uses all three axes. blocks[0] exists
		// because every stack built here holds at least one block.
		Vector3 diff = stack1.blocks[0].block.RealWorldPositon - stack2.blocks[0].block.RealWorldPositon;
		if (diff.magnitude > minDist) {
			return false;
		}
			
        return true;
    }
}
