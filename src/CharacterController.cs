/*
 * Drives a downhill rider built on a Unity rigidbody. Each rendered frame reads gestures, animator
 * state and terrain height to decide on jumps, stunts, crashes, landings and down force. Each
 * physics step turns those decisions into velocity changes, speed caps, drag and traffic-jam
 * slowdowns. Update mostly sets flags (doJump, downForceButtonClicked) and animator triggers that
 * FixedUpdate then consumes. The animator's current layer-0 state, identified by hashed state
 * paths, is the shared record of whether the rider is riding, airborne, stunting or crashed.
 * Stunts finished in the air build a combo that a detected landing scores, a crash clears the
 * combo, and hard impacts cost bags that act as lives.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;


public class CharacterController : MonoBehaviour {
    
	/* - - - - - - - - - - - - - - - - - - - - -
     * private members 
     * - - - - - - - - - - - - - - - - - - - - -*/

    public const int RAMP_LAYER = 27;
	/// <summary>
	/// Full-path hashes of layer-0 states. They are compared with AnimatorStateInfo.nameHash, so
	/// each string must match the controller's state name including the "Base Layer." prefix.
	/// </summary>
	private readonly int ANI_CRASH			= Animator.StringToHash("Base Layer.CRASH");
	private readonly int ANI_IDLE			= Animator.StringToHash("Base Layer.IDLE");
	private readonly int ANI_SLOW			= Animator.StringToHash("Base Layer.SLOW");
	private readonly int ANI_FAST			= Animator.StringToHash("Base Layer.FAST");
	private readonly int ANI_ACCELERATE		= Animator.StringToHash("Base Layer.ACCELERATE");
	private readonly int ANI_JUMP			= Animator.StringToHash("Base Layer.JUMP");
	private readonly int ANI_AIR_IDLE		= Animator.StringToHash("Base Layer.AIR_IDLE");
	private readonly int ANI_360			= Animator.StringToHash("Base Layer.360");
	private readonly int ANI_DAFFY		    = Animator.StringToHash("Base Layer.DAFFY");
	private readonly int ANI_BACKFLIP		= Animator.StringToHash("Base Layer.BACKFLIP");
	private readonly int ANI_SPREAD_EAGLE	= Animator.StringToHash("Base Layer.SPREAD_EAGLE");
	private readonly int ANI_BACKSCRATCHER	= Animator.StringToHash("Base Layer.BACKSCRATCHER");
	private readonly int ANI_ROCKET_AIR		= Animator.StringToHash("Base Layer.ROCKET_AIR");
	private readonly int ANI_SCREAM			= Animator.StringToHash("Base Layer.SCREAM");
	private readonly int ANI_FRONTFLIP		= Animator.StringToHash("Base Layer.FRONTFLIP");

	/// <summary>
	/// Unit swipe directions, one per stunt, spaced 45 degrees apart around the circle. A gesture
	/// matches one when the dot product of the normalized gesture with it exceeds STUNT_DIR_COS.
	/// </summary>
	private readonly Vector2 BACKFLIP_DIR = new Vector2(-1.0f, -1.0f).normalized;
	private readonly Vector2 F360_DIR = new Vector2(-1.0f, 0.0f).normalized;
	private readonly Vector2 BACKSCRATCHER_DIR = new Vector2(-1.0f, 1.0f).normalized;
	private readonly Vector2 SPREAD_EAGLE_DIR = new Vector2(0.0f, 1.0f).normalized;
	private readonly Vector2 SCREAM_DIR = new Vector2(1.0f, 1.0f).normalized;
	private readonly Vector2 FRONTFLIP_DIR = new Vector2(1.0f, 0.0f).normalized;
	private readonly Vector2 ROCKET_AIR_DIR = new Vector2(1.0f, -1.0f).normalized;
	private readonly Vector2 DAFFY_DIR = new Vector2(0.0f, -1.0f).normalized;

	/// <summary>
	/// Neighbouring directions are 45 degrees apart and each cone is 36 degrees wide, so at most
	/// one direction can match. Swipes in the 9-degree gaps between cones match none.
	/// </summary>
	private const float STUNT_DIR_COS = 0.948f; // cos(18 deg) <=> 36 deg total angle

	/// <summary>
	/// Points and localization key per stunt, searched linearly by stuntType. The first entry sets
	/// no stuntType, so it keeps the enum's zero value, Stunt360. Example: a combo of Stunt360
	/// (160) and Backflip (220) sums to 380 points before the multiplier.
	/// </summary>
	private readonly SkiStuntSettings[] SKI_STUNT_SETTINGS = new SkiStuntSettings[] {
		new SkiStuntSettings () {  stuntTextId = "TID_stunt360",			stuntPoints = 160	}, 
		new SkiStuntSettings () {  stuntType = Stunts.Frontflip,		 stuntTextId = "TID_stuntFrontflip", stuntPoints = 170	}, 
		new SkiStuntSettings () {  stuntType = Stunts.ScreamingShout,	stuntTextId = "TID_stuntScream",	stuntPoints = 100	}, 
		new SkiStuntSettings () {  stuntType = Stunts.RocketAir,		stuntTextId = "TID_stuntRocketAir", stuntPoints = 120	}, 
		new SkiStuntSettings () {  stuntType = Stunts.Backscratcher,	stuntTextId = "TID_stuntBackscratcher",
																														stuntPoints = 100	}, 
		new SkiStuntSettings () {  stuntType = Stunts.SpreadEagle, stuntTextId = "TID_stuntSpreadEagle", stuntPoints = 120	}, 
		new SkiStuntSettings () {  stuntType = Stunts.Backflip, stuntTextId = "TID_stuntBackflip", 		stuntPoints = 220	}, 
		new SkiStuntSettings () {  stuntType = Stunts.Daffy, stuntTextId = "TID_stuntDaffy",			stuntPoints = 100	}
	};

	/// <summary>
	/// Every stunt state hash. Membership tells CheckCrash and SaveStuntState that a stunt
	/// animation is playing.
	/// </summary>
	private readonly int[] STUNT_ANIS;

	/// <summary>
	/// Ground states in which an upward gesture can start a jump.
	/// </summary>
	private readonly int[] JUMP_ACTIVATION_STATES;

	/// <summary>
	/// States in which a stunt swipe is accepted: JUMP counts as early and AIR_IDLE as late. Daffy
	/// is only accepted in the late set.
	/// </summary>
	private readonly int[] EARLY_STUNTS_ACTIVATION_STATES;

	private readonly int[] LATE_STUNTS_ACTIVATION_STATES;

	/// <summary>
	/// The state arrays are filled here rather than in field initializers because C# initializers
	/// cannot read other instance fields such as the ANI_ hashes.
	/// </summary>
	public CharacterController() {
		STUNT_ANIS = new int[] {
			ANI_360,
			ANI_DAFFY,
			ANI_BACKFLIP,
			ANI_SPREAD_EAGLE,
			ANI_BACKSCRATCHER,
			ANI_ROCKET_AIR,
			ANI_SCREAM,
			ANI_FRONTFLIP
		};

		JUMP_ACTIVATION_STATES = new int[] {
			ANI_IDLE,
			ANI_SLOW,
			ANI_FAST
		};

		EARLY_STUNTS_ACTIVATION_STATES = new int[] {
			ANI_JUMP
		};

		LATE_STUNTS_ACTIVATION_STATES = new int[] {
			ANI_AIR_IDLE
		};
	}

    /// <summary>
    /// Also used by ShowCompletedStuntName as both the hold time and the shrink time of the stunt
    /// label, 0.3 s each.
    /// </summary>
    private const float FAST_IDLE_CRASH_TIMEOUT = 0.3f;
	private const float STUNT_DOUBLE_TAP_MAX_TIMEOUT = 0.8f;
	private const float TWO_FINGER_DRAG_TIMEOUT = 0.2f; // when moving from 2 to 1 fingers two finger down time updates in update, but update is slower than fixedupdate -> assure minimum time diff
	private const float FAST_THRESHOLD_VELOCITY = 16.0f;

	/// <summary>
	/// Example: a contact normal at 60 degrees to the rider's up axis gives a dot of 0.5, which is
	/// below the threshold and triggers a crash in OnCollisionEnter.
	/// </summary>
	private const float RAMP_CRASH_COS_THRESHOLD = 0.57f; // cos(55 deg)

	/// <summary>
	/// Animator parameter and trigger names passed to SetFloat, SetTrigger and ResetTrigger. They
	/// must match the controller's parameter names.
	/// </summary>
	private const string ANI_PARAM_SPEED = "Speed";
	private const string ANI_PARAM_HEIGHT = "Height";
	private const string ANI_PARAM_ISACCELERATING = "IsAccelerating";
	private const string ANI_TRIGGER_JUMP = "TriggerJump";
	private const string ANI_TRIGGER_CRASH = "TriggerCrash";
	private const string ANI_TRIGGER_RESET = "TriggerReset";
	private const string ANI_TRIGGER_360 = "Trigger360";
	private const string ANI_TRIGGER_DAFFY = "TriggerDaffy";
	private const string ANI_TRIGGER_BACKFLIP = "TriggerBackflip";
	private const string ANI_TRIGGER_SPREAD_EAGLE = "TriggerSpreadEagle";
	private const string ANI_TRIGGER_BACKSCRATCHER = "TriggerBackscratcher";
	private const string ANI_TRIGGER_ROCKET_AIR = "TriggerRocketAir";
	private const string ANI_TRIGGER_SCREAM = "TriggerScream";
	private const string ANI_TRIGGER_FRONTFLIP = "TriggerFrontflip";

	/// <summary>
	/// Holds the x velocity recorded at the last rotation snap. UpdateRotation compares its sign
	/// with the current x velocity to detect a reversal.
	/// </summary>
	private float currentDriveDirection = 1f;
	/// <summary>
	/// Lowest terrain slot the rider is grounded on (0 or 1), or -1 when airborne. It is derived
	/// from groundedOnTerrains in MarkAsTerrainGrounded.
	/// </summary>
	private int groundedOnTerrain = -1;
	private bool[] groundedOnTerrains = new bool[ 2 ];

	/// <summary>
	/// Number of valid entries in stuntsCombo, which also serves as the combo multiplier. Stunts
	/// beyond the tenth slot are not recorded, and the count stays at 10.
	/// </summary>
	private int numStuntsInCombo = 0;
	private Stunts[] stuntsCombo = new Stunts[ 10 ];

	public GameObject multiplicatorLabel = null;
	public GameObject stuntLabel = null;
	/// <summary>
	/// Set while a stunt name is on screen, so that a following ShowCompletedStuntName waits its
	/// turn.
	/// </summary>
	public bool showStuntsAniRunning = false;

	/// <summary>
	/// Stunt whose animation has started but has not yet returned to AIR_IDLE, or None when nothing
	/// is pending.
	/// </summary>
	private Stunts stuntToBeCompleted = Stunts.None;

	/// <summary>
	/// Empties the combo at takeoff. A multiplier display that is still running sees the count drop
	/// to zero and fades out.
	/// </summary>
	private void StartNewStuntsCombo() {
		numStuntsInCombo = 0;
	}

	/// <summary>
	/// Records a stunt whose animation returned to air idle. It unlocks the stunt achievement for
	/// the 360, frontflip and backflip, and appends the stunt to the combo while space remains. It
	/// also starts the multiplier display on the first stunt and queues the name display. The
	/// achievement handler is looked up lazily and cached in achievmentHandler.
	/// </summary>
	private void AddCompletedStunt( Stunts completedStunt ) {

		if( completedStunt == Stunts.Stunt360 ) {

			//  achievement
			if( !achievmentHandler ) {
				achievmentHandler = FindObjectOfType( typeof(AchievmentHandler) ) as AchievmentHandler ;
			}

			if( achievmentHandler ) {
				achievmentHandler.MarkAchievmentAsDeserved( AchievmentList.Kind.stuntDone01 ) ;
			}
		}
		else if( completedStunt == Stunts.Frontflip ) {

			//  achievement
			if( !achievmentHandler ) {
				achievmentHandler = FindObjectOfType( typeof(AchievmentHandler) ) as AchievmentHandler ;
			}

			if( achievmentHandler ) {
				achievmentHandler.MarkAchievmentAsDeserved( AchievmentList.Kind.stuntDone02 ) ;
			}
		}
		else if( completedStunt == Stunts.Backflip ) {

			//  achievement
			if( !achievmentHandler ) {
				achievmentHandler = FindObjectOfType( typeof(AchievmentHandler) ) as AchievmentHandler ;
			}
			
			if( achievmentHandler ) {
				achievmentHandler.MarkAchievmentAsDeserved( AchievmentList.Kind.stuntDone03 ) ;
			}
		}

        if (numStuntsInCombo < stuntsCombo.Length)
        {
            stuntsCombo[numStuntsInCombo] = completedStunt;
            numStuntsInCombo++;
        }

		// Only the first stunt starts ShowMultiplier. That coroutine loops as the count grows, so
		// later stunts need no new coroutine.
		if( numStuntsInCombo == 1 ) {
			StartCoroutine( ShowMultiplier() ) ;
		}

		StartCoroutine( ShowCompletedStuntName( GetTextForStunt( completedStunt ) ) ) ;
	}

    /// <summary>
    /// Linear lookup in SKI_STUNT_SETTINGS. A stunt with no entry, such as None, scores 0.
    /// </summary>
    private int GetPointsForStunt(Stunts stunt)
    {
		foreach( SkiStuntSettings skiSetting in SKI_STUNT_SETTINGS ) {
			if( skiSetting.stuntType == stunt ) {
				return skiSetting.stuntPoints ;
			}
		}

		return 0 ;
    }

    /// <summary>
    /// Returns the localized name for the stunt, or an empty string when no setting matches.
    /// </summary>
    private string GetTextForStunt(Stunts stunt)
    {
		foreach( SkiStuntSettings skiSetting in SKI_STUNT_SETTINGS ) {
			if( skiSetting.stuntType == stunt ) {
				return LocaHandler.GetTextByKey( skiSetting.stuntTextId ) ;
			}
		}

		return string.Empty ;
    }

	private int GetStuntsMultiplier() {
		return numStuntsInCombo ;
	}

	/// <summary>
	/// Scores the combo on landing as multiplier times the sum of the stunt points. Example: 360,
	/// Frontflip and Backflip give 3 × (160 + 170 + 220) = 1650 points, plus the triple-stunt
	/// achievement. An empty combo scores 0 and is still passed to the highscore handler. Five or
	/// more stunts grant only the quintuple achievement, four the quadruple and three the triple.
	/// </summary>
	private void FinishStuntsCombo() {
        Debug.Log("FinishStuntsCombo");
        int stuntMultiplier = numStuntsInCombo;

        int pts = 0;
        for (int i = 0; i < numStuntsInCombo; i++)
        {
            pts += GetPointsForStunt(stuntsCombo[i]);
        }
		float score = stuntMultiplier * pts ;

        // Looked up on each call rather than cached. If no handler is found, the score is dropped
        // and an error is logged.
        HighscoreHandler highScoreHandler = FindObjectOfType(typeof(HighscoreHandler)) as HighscoreHandler;
        if (null != highScoreHandler) {
			highScoreHandler.AddScore( Highscore.AddScoreKind.stunts, score ) ;
		}
		else {
			Debug.LogError( "HighscoreHandler not found" ) ;
		}

		// achievements
		if( numStuntsInCombo >= 5 ) {
			if( ! achievmentHandler ) {
				achievmentHandler = FindObjectOfType( typeof(AchievmentHandler) ) as AchievmentHandler ;
			}

			if( achievmentHandler ) {
				achievmentHandler.MarkAchievmentAsDeserved( AchievmentList.Kind.quintupleStunt ) ;
			}
		}
		else if( numStuntsInCombo == 4 ) {
			if( ! achievmentHandler ) {
				achievmentHandler = FindObjectOfType( typeof(AchievmentHandler) ) as AchievmentHandler ;
			}
			
			if( achievmentHandler ) {
				achievmentHandler.MarkAchievmentAsDeserved( AchievmentList.Kind.quadupleStunt ) ;
			}
		}
		else if( numStuntsInCombo == 3 ) {
			if( ! achievmentHandler ) {
				achievmentHandler = FindObjectOfType( typeof(AchievmentHandler) ) as AchievmentHandler ;
			}

			if( achievmentHandler ) {
				achievmentHandler.MarkAchievmentAsDeserved( AchievmentList.Kind.tripleStunt ) ;
			}
		}

		// Clearing the count lets a running ShowMultiplier leave its loop and fade out.
		numStuntsInCombo = 0;
	}

	/// <summary>
	/// Called every physics step while crashed, so a crash discards the combo without scoring it.
	/// </summary>
	private void ResetStuntsCombo() {
		numStuntsInCombo = 0 ;
	}

	/// <summary>
	/// Shows one stunt name. It queues behind a name already on screen, then pops the label from
	/// scale 38 up to 76 and back along a half sine over 0.6 s. It holds the label for 0.3 s and
	/// shrinks it to zero over 0.3 s before hiding it and restoring its scale.
	/// </summary>
	private IEnumerator ShowCompletedStuntName( string stuntName ) {

        Debug.Log("ShowCompletedStuntName: " + stuntName);

		// enque stunt display
		float start = Time.time;
		float duration = 1.2f;
		float end = start + duration;

		// Yields frames while another name display holds showStuntsAniRunning.
		while( showStuntsAniRunning && ( Time.time - start ) < end ) {
			yield return null ;
		}

		showStuntsAniRunning = true ;

		stuntLabel.GetComponent<UILabel>().text = stuntName ;

		stuntLabel.SetActive( true ) ;

		Vector3 srcScale = Vector3.one * 38.0f;

		start = Time.time;
		duration = 0.6f;
		end = start + duration;

		Vector3 dstScale = srcScale * 2.0f;
		
		while( Time.time < end ) {
			// Half a sine period: t goes from 0 to 1 at 0.3 s and back to 0 at 0.6 s, so the label
			// grows and returns to its source size.
			float t = Mathf.Sin( Mathf.PI * ( Time.time - start ) / duration );
			stuntLabel.transform.localScale = Vector3.Lerp( srcScale, dstScale, t ) ;
			
			yield return null ;
		}

        yield return new WaitForSeconds(FAST_IDLE_CRASH_TIMEOUT);

		start = Time.time;
		duration = FAST_IDLE_CRASH_TIMEOUT;
		end = start + duration;

		dstScale = Vector3.zero;
		
		while( Time.time < end ) {
			// Linear shrink toward zero. The scale is restored after the label is hidden, so the
			// next display starts from size 38.
			float t = ( Time.time - start ) / duration;
			stuntLabel.transform.localScale = Vector3.Lerp( srcScale, dstScale, t ) ;
			
			yield return null ;
		}
		
		stuntLabel.SetActive( false ) ;
		stuntLabel.transform.localScale = srcScale ;

		showStuntsAniRunning = false ;
	}

	/// <summary>
	/// Shows the combo multiplier as "Nx" while the count is above zero. Each time the count
	/// changes, the label pops from 58 to 116 and back over 0.4 s, then waits for the next change.
	/// When the count falls to zero (landing, crash or new takeoff), it shrinks the label to zero
	/// over 0.4 s and hides it.
	/// </summary>
	private IEnumerator ShowMultiplier() {
		Vector3 srcScale = Vector3.one * 58.0f ;

		// Covers the count having been cleared before the coroutine's first step.
		if( GetStuntsMultiplier() == 0 ) {
			yield break ;
		}

		while( GetStuntsMultiplier() > 0 ) {

			multiplicatorLabel.GetComponent<UILabel>().text = string.Format( "{0}x", GetStuntsMultiplier() ) ;

			multiplicatorLabel.SetActive( true ) ;

			float start = Time.time;
			float duration = 0.4f;
			float end = start + duration;

			Vector3 dstScale = srcScale * 2.0f;
			
			while( Time.time < end ) {
				float t = Mathf.Sin( Mathf.PI * ( Time.time - start ) / duration );
				multiplicatorLabel.transform.localScale = Vector3.Lerp( srcScale, dstScale, t ) ;

				yield return null ;
			}

			multiplicatorLabel.transform.localScale = srcScale ;

			int curMultiplier = GetStuntsMultiplier() ;

			// Waits until the combo grows with a new stunt or is cleared.
			while( GetStuntsMultiplier() == curMultiplier && GetStuntsMultiplier() > 0 ) {
				yield return null;
			}

			// for the fade out label has to be shown at least one frame
			yield return null ;
		}

		//fade out
		float fadeStart = Time.time;
		float fadeDuration = 0.4f;
		float fadeEnd = fadeStart + fadeDuration;
		
		Vector3 fadeDstScale = Vector3.zero;
		
		while( Time.time < fadeEnd ) {
			float t = ( Time.time - fadeStart ) / fadeDuration;
			multiplicatorLabel.transform.localScale = Vector3.Lerp( srcScale, fadeDstScale, t ) ;
			
			yield return null ;
		}
		
		multiplicatorLabel.SetActive( false ) ;
		multiplicatorLabel.transform.localScale = srcScale ;
	}

	/// <summary>
	/// Input bindings. pushMouseIndex selects the mouse button that switches drag to dragOnPush,
	/// and the arrow keys nudge velocity in HandleDebugKeys when debug mode is on.
	/// </summary>
	[System.Serializable]
	public class KeySettings {		
		public int pushMouseIndex;
		
		public KeyCode debugUp = KeyCode.UpArrow;
		public KeyCode debugDown = KeyCode.DownArrow;
		public KeyCode debugLeft = KeyCode.LeftArrow;
		public KeyCode debugRight = KeyCode.RightArrow;
	}

    /// <summary>
    /// Per-second velocity added while down force is held, scaled by engine power. It points
    /// forward and strongly downward.
    /// </summary>
    public Vector2 pushVelocity = new Vector2(17.0f, -67.5f);	//values for normal ground
	public KeySettings keys = new KeySettings();

	public float rotationZSpeed = 10.0f;
	public float instandSetDirBackColSpeed = 140f;

	/// <summary>
	/// speedDecreasing is the speed removed per second inside a jam, and doudgeZPosition is the z
	/// offset the model eases toward there. TrafficJamHeight is how far above the hill the rider
	/// still counts as inside a jam. maxCarRotate is the yaw amplitude in degrees at low speed,
	/// faded out toward maxFadeSpeed.
	/// </summary>
	[System.Serializable]
	public class TrafficJamSettings {
		public bool active = true;
		
		public float speedDecreasing = 100.0f;
		public float doudgeZPosition = -0.5f;
		public float smoothPosSpeed = 7.5f;
		public float TrafficJamHeight = 5.0f;
		
		public float maxCarRotate = 20f;
		public float maxFadeSpeed = 20f;
	}
	public TrafficJamSettings trafficJamSettings = new TrafficJamSettings();

	/// <summary>
	/// minVelocities is the forward speed the rider is pushed back up to, and startEngineSpeed is
	/// how fast engine power ramps per second between 0 and 1.
	/// </summary>
	[System.Serializable]
	public class AutoDirveMode {
		public bool active = true;
		
		public float minVelocities = 4f;
		public float startEngineSpeed = 0.3f;
	}
	public AutoDirveMode autoDriveMode = new AutoDirveMode();

	[System.Serializable]
	public class MaxSpeed {
		public bool active = true;
		
		public float maxSpeed = 60f;
	}
	public MaxSpeed maxSpeed = new MaxSpeed();
	
	/// <summary>
	/// Rigidbody drag values chosen each physics step by HandleSlowDownEffect.
	/// </summary>
	[System.Serializable]
	public class SlowDownEffect {
		public bool active = true;
		
		public float dragOnDefault = 0.2f;
		public float dragOnPush = 0.1f;
		public float dragInAir = 0.075f;
	}
	public SlowDownEffect slowDownEffect = new SlowDownEffect();
	
	/// <summary>
	/// degreeOfEfficiency is the impact angle up to which terrain collisions cost no speed.
	/// </summary>
	[System.Serializable]
	public class SpeedOnTerrainCollision {
		public bool active = true;
		
		public float reduceFactor = 0.5f;
		public float degreeOfEfficiency = 90f;
	}
	public SpeedOnTerrainCollision speedOnTerrainCollision = new SpeedOnTerrainCollision();
	
	/// <summary>
	/// impactStrength is the minimum relative speed, and angle the maximum deviation from a hit
	/// perpendicular to the slope, that cost a bag. The bags serve as the rider's lives.
	/// </summary>
	[System.Serializable]
	public class BagLifes {
		public bool active = true;
		
		public float impactStrength = 40f;
		public float angle = 15f;
		
		public GameObject[] bags;
		public GameObject fallingBagsObject;
	}
	public BagLifes bagLifes = new BagLifes();

	/// <summary>
	/// speedDecreasing is the speed removed per second while crashed. crashEpsilon is the
	/// collider-to-terrain distance at which a still-running stunt crashes.
	/// </summary>
	[System.Serializable]
	public class CrashSettings {
		public bool active = true;
		
		public float speedDecreasing = 200f;
		public float crashEpsilon = 0.55f;
	}
	public CrashSettings crashSettings = new CrashSettings();

	/// <summary>
	/// jumpForce is the upper clamp of the jump force and jumpTimeout the minimum seconds between
	/// jumps. jumpGroundEpsilon is the collider distance to terrain or ramp within which a jump may
	/// start.
	/// </summary>
	[System.Serializable]
	public class JumpSettings {
		public bool active = true;

		public float jumpForce = 500f;
		public float jumpTimeout = 0.8f;
		public float jumpGroundEpsilon = 0.6f;
	}
	public JumpSettings jumpSettings = new JumpSettings();

	/// <summary>
	/// None marks that no stunt is pending; the other values number the stunts from 0 to 7.
	/// </summary>
	[System.Serializable]
	public enum Stunts {
		None = -1,
		Stunt360 = 0,
		Frontflip = 1,
		ScreamingShout  = 2,
		RocketAir = 3,
		Backscratcher = 4,
		SpreadEagle = 5,
		Backflip = 6,
		Daffy = 7
	}
	
	/// <summary>
	/// Snapshot of a bag's hierarchy, local pose and joint partner. It is taken in Start and used
	/// by ResetBags to reattach lost bags.
	/// </summary>
	public class BagInfo {
		public Transform parent;
		
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
		
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 axis;
		public bool useSpring;
		public JointSpring spring;
		public bool useMotor;
		public JointMotor motor;
		public bool useLimits;
		public JointLimits limits;
		public float breakForce;
		public float breakTorgue;
	}

	[System.Serializable]
	public class HoldInAir {		
		public float backwardVectorStrength = 3.0f;
		public float speedOnFly = 10.0f;
		public float hasFlySpeedAfterSec = 5.0f;
	}
	public HoldInAir holdInAir = new HoldInAir();

	[System.Serializable]
	public class PushDown {
		public bool active = true;
		
		public float pushFactor = 0.5f;
	}
	public PushDown pushDown = new PushDown();
	
	[System.Serializable]
	public class StuntSettings {
		public string[] Anis = new string[5]{"Stunt1","Stunt2","Stunt3","Stunt4","Stunt5"};
		
		public Collider oofCollider;
		public Collider carStuntCollider;
		
		[System.NonSerialized] 
		public float normalKlickArea = 0.12f;
		[System.NonSerialized]
		public float oofKlickArea = 0.12f;
		public float minFlyTime = 0.25f;
		public float iosCarColliderSize = 1.5f;
	}
	public StuntSettings stuntSettings = new StuntSettings();
	
	/// <summary>
	/// ReportCoin sets pimpTimer to pimpUpTime once coinCollectNum coins arrive with gaps no longer
	/// than coinCollectTime seconds.
	/// </summary>
	[System.Serializable]
	public class PimpCarSettings {
		public float pimpUpTime = 6.0f;
		public float coinCollectTime = 0.4f;
		public int coinCollectNum = 5;
		
		public string fadeInAni = "PimpFadeIn";
		public string fadeOutAni = "PimpFadeOut";
	}
	public PimpCarSettings pimpCarSettings = new PimpCarSettings();
	
	[System.Serializable]
	public class ParticleSystems {
		public bool active = true;
		
		public ParticleSystem hardCollisionPS;
		public ParticleSystem pimpOnPS;
		public ParticleSystem pimpOffPS;
		public ParticleSystem nitroPS;
	}
	public ParticleSystems particleSystems = new ParticleSystems();

	/// <summary>
	/// Thresholds for sound cues. screamHeight sets the scream, applauseJumpWidth and
	/// applauseMaxAngle set applause, the yippee values set the liftoff delay, and the honk range
	/// sets the delay between honks in traffic jams.
	/// </summary>
	[System.Serializable]
	public class SoundFxSettings {
		public float impactStrength = 10.0f;
		public float screamHeight = 25.0f;
		public float applauseJumpWidth = 150.0f;
		public float applauseMaxAngle = 45.0f;
		public float yippeeMinVel = 12.0f;
		public float yippeeMaxVel = 24.0f;
		public float yippeeDelayMin = 0.5f;
		public float yippeeDelayDiv = 20.0f;
		public float jamHonkDelayMin = 0f;
		public float jamHonkDelayMax = 0.5f;
	}
	public SoundFxSettings soundFxSettings = new SoundFxSettings();

	/// <summary>
	/// One row of SKI_STUNT_SETTINGS.
	/// </summary>
	[System.Serializable]
	public class SkiStuntSettings {
		public Stunts stuntType;
		public string stuntTextId;
		public int stuntPoints;
	}

	/// <summary>
	/// Offset and base Euler rotation applied to the visible model and its collider relative to the
	/// rigidbody in TransferMovements.
	/// </summary>
	public Vector3 modelDeltaPosition;
	public Vector3 modelDefaultRotation;
	
	/// <summary>
	/// Traffic-jam offset and rotation. The dest values are targets set in
	/// HandleTrafficJamMovements, and the current values are added to the model pose.
	/// </summary>
	private Vector3 destTrafficJamPos = new Vector3();
	private Vector3 destTrafficJamRot = new Vector3();
	private Vector3 currentTrafficJamPos = new Vector3();
	private Vector3 currentTrafficJamRot = new Vector3();
	
	public Camera camera3D;
	public Camera camera2D;
	public ScenarioHandler scenarioHandler;
	public GameObject characterModel;
	public GameObject characterReceiver;
	public TerrainHandler terrainHandler;
	public GameObject characterCollider;
	public OutOfFieldController oofController;
	public GameObject guiText;
	
	//Controll intern
    private string currentStunt = string.Empty;
    private float currentZRotation;

    /// <summary>
    /// Velocity at the end of the previous physics step. Collision handlers use it as the direction
    /// before impact.
    /// </summary>
    private Vector3 lastDirection = new Vector3();
    /// <summary>
    /// Down force stays disabled until the first terrain collision after a level reset.
    /// </summary>
    private bool hadTerrainCollision = true;

	private SoundsCollection soundsCollection;

    private int frameCount = 0;

	private TrafficJamHandler trafficJamHandler;
	private TrafficJam currentTrafficJam;
    private bool hasTouchedTrafficJam = false;

    /// <summary>
    /// Four recorded touch positions for GetTrickName. A zero vector marks an empty slot, so a
    /// touch exactly at the origin reads as empty.
    /// </summary>
    private Vector3[] mouseButtonPos = { new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(0, 0, 0) };

    private string currentPimpAni = string.Empty;

    /// <summary>
    /// Remaining bags. Bags at indexes below this value are still attached.
    /// </summary>
    private int currentLifes;
    private BagInfo[] savedBags;

	public bool storyModeDisabled = false;

	public GameObject crashParticleSystem;	
	public GameObject landingParticleSystem;

	public GameObject fastParticleSystemsParent;

	/// <summary>
	/// Measures the time since the previous coin, which ReportCoin uses to chain coins.
	/// </summary>
	private Timer coinCountTimer = new Timer();

	private bool holdCharacterInAir = false;
	private bool pushDownToGround = false;

	private float maxJumpHeight = 0.0f;
	private float currentEnginePower;
	private int stuntMultiplier;
	private float score;
	private bool pimpMode;
	private bool pimpModeWanted;
	private bool pimpInvulnerable;
	private float pimpTimer;
	private int coinCounter;
	/// <summary>
	/// Set in Update by CheckDownForce and read in FixedUpdate by HandleDownForce.
	/// </summary>
	private bool downForceButtonClicked = false;

	private bool screamSfxTrigger = false;
	private bool applauseSfxTrigger = false;
	private float applauseLastContactX = 0.0f;
	private float applauseMaxDist = 0.0f;
	private float yippeeDelayTimer = 0.0f;
	/// <summary>
	/// Seconds until the next honk inside a jam, or -1 outside a jam.
	/// </summary>
	private float honkSfxDelay = -1.0f;
	private bool jamSfxTrigger = false;

	private OptionState optionState;
	private AchievmentHandler achievmentHandler;

	private float lastTimeFast = 0.0f;
	private float lastTimeAir = 0.0f;

    private ScenarioDebugLabel debugLabel;
	private float maxTimeInAir = 0.0f;
	private Timer maxTimeInAirTimer = new Timer();

	/// <summary>
	/// Shift registers filled once per Update, with index 0 newest. They hold six
	/// collider-to-terrain distances for landing detection and twelve x velocities.
	/// </summary>
	private readonly int[] aniStateHistory = new int[6];
	private readonly float[] heightAboveTerrainHistory = new float[6];
	private readonly float[] speedHistory = new float[12];

	private bool rechts = false;
	private bool links = false;
	private bool unten = false;
	private bool oben = false;

	/// <summary>
	/// Set by CheckJump in Update and consumed once by HandleJump in the next physics step.
	/// </summary>
	private bool doJump = false;
	private float lastJumpTime = 0.0f;

	private float stuntLastTapTime = 0.0f;
	private int stuntTapCounter = 0;

    private readonly Vector2 SWIPE_JUMP_DIR = new Vector2(0.75f, 1.0f).normalized;

	private bool disableDownForce;
	/// <summary>
	/// Time of the most recent frame with exactly two touches.
	/// </summary>
	private float twoFingersDownTime = 0.0f;


	/// <summary>
	/// True between entering and leaving a collision with a ramp-layer object.
	/// </summary>
	private bool onRamp;

	private HighscoreHandler highscoreHandler;

	/// <summary>
	/// Counts crashes from both the steep-ramp check and the unfinished-stunt check.
	/// ResetCrashCounter clears it.
	/// </summary>
	private int crashCounter = 0;

	public int GetNumberOfCrashes() {
		return crashCounter;
	}

	public void ResetCrashCounter() {
		crashCounter = 0;
	}

    /* - - - - - - - - - - - - - - - - - - - - -
     * public
     * - - - - - - - - - - - - - - - - - - - - -*/
    public float MaxJumpHeight 
	{
        get { return maxJumpHeight; }
    }

    public int CurrentLifeCount
    {
        get { return currentLifes; }
    }

    public float MaxTimeInAir
    {
        get { return maxTimeInAir; }
    }

    public bool HasTouchedTrafficJam
    {
        get { return hasTouchedTrafficJam; }
    }

    public float CurrentEnginePower
    {
        get { return currentEnginePower; }
        set { currentEnginePower = value; }
    }

    // Use this for initialization
    private void Start()
    {
		// SaveBagInformations must run before ResetBags, which reads savedBags to rebuild each
		// bag's joint.
		SaveBagInformations();
		ResetBags();
		SearchTrafficJamHandler();
		SearchAchievmentHandler();

        debugLabel = FindObjectOfType(typeof(ScenarioDebugLabel)) as ScenarioDebugLabel;

		soundsCollection = FindObjectOfType(typeof(SoundsCollection)) as SoundsCollection;

		// On Android and iOS the stunt collider is enlarged to iosCarColliderSize. The collider is
		// treated as a SphereCollider.
		if( Application.platform == RuntimePlatform.Android
		    || Application.platform == RuntimePlatform.IPhonePlayer ) {
			SphereCollider sphereCollider = stuntSettings.carStuntCollider as SphereCollider ;
			sphereCollider.radius = stuntSettings.iosCarColliderSize ;
		}
    }

	/// <summary>
	/// Fades the nitro sound out over 0.5 s when the controller is destroyed.
	/// </summary>
	private void OnDestroy() {
		if (soundsCollection) {
			soundsCollection.StopNitroSound(0.5f);
		}
    }

    // Update is called once per frame
    private void Update()
    {
        // Pushes x speed and height above terrain or ramp to the animator, whose transitions drive
        // the state checks below.
        SetAnimParameters();

        // frameCount starts at 0 and ResetForNewLevel sets it back to 0, so a garbage collection
        // runs on the second frame after start or reset.
        if (frameCount++ == 1)
        {			
			System.GC.Collect();
		}

        // The history is updated before CheckLanding reads it later in the same frame.
        UpdateHistoryValues();

		SaveTwoFingersDownTime();

		HandleEngineStart() ;

        // Orientation only follows velocity once the scenario has started.
        if (scenarioHandler.ScenarioHasStarted)
        {
            UpdateRotation();
        }

        TransferMovements();

        UpdateDebugLabel();

        // Order matters here. Stunt checks run before CheckLanding, so a stunt that returns to air
        // idle this frame joins the combo before a landing in the same frame scores it.
        CheckJump();
		CheckCrash();

		if (scenarioHandler.CarCanDrive)
        {
            CheckStunt();
        }

        CheckDownForce();
        CheckLanding();

        setHealthBar(currentLifes);
        SaveStuntState();

        CheckFastDriving();

    }

    // Update with constants
    private void FixedUpdate()
    {
        // The jam is found first so that HandleDownForce and HandleTrafficJamMovements below see
        // this step's value.
        UpdateCurrentTrafficJam();


        HandleDebugKeys();

        ControlMaxJumpHeight();
        ControlMaxTimeInAir();

		ControlSfxTrigger();

        // While driving is allowed, each handler adjusts rigidbody.velocity in turn, so later ones
        // see earlier changes. Auto movement runs after the speed cap and still scales the result
        // by engine power.
        if (scenarioHandler.CarCanDrive)
        {
            HandleJump();
            HandleCrash();
            HandleDownForce();
            HandlePushDownToGround();
            HandleSlowDownEffect();
            HandleMaxSpeed();
            HandleTrafficJamMovements();
            HandleAutoMovement();
            HandleCharacterHoldingInAir();
        }
        else
        {
            // When driving is not allowed, only backward motion is stopped.
            HandleDontDriveBack();
        }

        // Stored last so it holds the velocity going into the physics step. The following
        // collision callbacks use it as the pre-impact direction.
        lastDirection = rigidbody.velocity;
    }

    /* - - - - - - - - - - - - - - - - - - - - -
     * private members 
     * - - - - - - - - - - - - - - - - - - - - -*/

	private void OnCollisionEnter(Collision collision) {

		// Steep ramp contact: the first contact normal is compared with the rider's up axis. The
		// crash is skipped when the animator is already in or entering CRASH, so one impact counts
		// only once.
		if( collision.gameObject.layer == RAMP_LAYER ) {

			onRamp = true ;

			float angle = Vector3.Dot( collision.contacts[0].normal, characterReceiver.transform.up ); // also possible: sphere_collider.direction

			if( angle < RAMP_CRASH_COS_THRESHOLD ) {
				Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
				AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo( 0 );
				AnimatorStateInfo nextStateInfo = ani.GetNextAnimatorStateInfo( 0 );

				if( stateInfo.nameHash != ANI_CRASH && nextStateInfo.nameHash != ANI_CRASH ) {
					if( null != soundsCollection ) {
						soundsCollection.PlaySoundFx( SoundsCollection.SoundType.Crash ) ;
					}

					Debug.Log( "crash because too steep angle onto ramp" ) ;

					ani.SetTrigger( ANI_TRIGGER_CRASH );
					StartCoroutine( CrashParticleAni() ) ;

					++crashCounter;
				}
			}
		}
	}

	private void OnCollisionExit(Collision collision) {

		// Leaving any ramp-layer object clears onRamp.
		if( collision.gameObject.layer == RAMP_LAYER ) {

			onRamp = false ;
		}
	}

    /// <summary>
    /// Computes the velocity's pitch angle (0 when horizontal, positive when descending) and eases
    /// currentZRotation toward it at rotationZSpeed per second. Example: a target of 30, current
    /// 10, speed 10 and a 0.02 s frame give 10 + 20 × 0.2 = 14. When the x velocity's sign differs
    /// from currentDriveDirection, or forceRotate is set, the rotation snaps to the target first.
    /// </summary>
    public void UpdateRotation(bool forceRotate = false)
    {
        float angle = 0;
        // Vector3.Angle returns 0 to 180 measured from straight up, so subtracting 90 maps
        // horizontal to 0, straight down to 90 and straight up to -90.
        angle = Vector3.Angle(new Vector3(0, 1, 0), rigidbody.velocity.normalized) - 90.0f;
        if (rigidbody.velocity.x < 0)
        {
            // Moving left mirrors the angle so the model faces the other way.
            angle = 360 - angle;
        }

        if (((currentDriveDirection >= 0 && rigidbody.velocity.x < 0) || (currentDriveDirection < 0 && rigidbody.velocity.x >= 0)) || forceRotate)
        {
            currentZRotation = angle;
            currentDriveDirection = rigidbody.velocity.x;
        } 
        currentZRotation += (angle - currentZRotation) * rotationZSpeed * Time.deltaTime;
    }

    /// <summary>
    /// With physics on, x and y are free while z and rotation are frozen. With physics off, x is
    /// also frozen, so only vertical movement remains.
    /// </summary>
    public void ActivateCarPhysics(bool active)
    {
        if (active)
        {
            this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
        }
        else
        {
            this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        }
    }

    /// <summary>
    /// Clears per-level statistics and sound triggers, re-finds the traffic jam handler for the new
    /// level, and reattaches all bags.
    /// </summary>
    public void ResetForNewLevel()
    {
        frameCount = 0;

        maxJumpHeight = 0.0f;

        maxTimeInAir = 0.0f;

		screamSfxTrigger = false;
		applauseSfxTrigger = false;
		applauseMaxDist = 0.0f;
		yippeeDelayTimer = 0.0f;

		SearchTrafficJamHandler();
		ResetBags();

        hadTerrainCollision = false;

		// move carriage under the field to avoid initial nitro particle systems firing up
		transform.position -= new Vector3( 10.0f, 8.0f, 0.0f ) ;
    }

	/// <summary>
	/// Read every physics step by HandleCharacterHoldingInAir and ControlMaxTimeInAir.
	/// </summary>
	public void HoldCharacterInAir(bool active) {
		holdCharacterInAir = active;
	}

	public void PushDownToGround(bool active) {
		pushDownToGround = active;
	}

	public void SearchTrafficJamHandler() {
		trafficJamHandler = FindObjectOfType( typeof(TrafficJamHandler) ) as TrafficJamHandler ;
	}

	/// <summary>
	/// Only searches when no handler is cached.
	/// </summary>
	public void SearchAchievmentHandler() {
		if (achievmentHandler == null)
		{
			achievmentHandler = FindObjectOfType( typeof(AchievmentHandler) ) as AchievmentHandler ;
		}	
	}

	/// <summary>
	/// Null when jams are disabled or the rider is not inside one. HandleDownForce and
	/// HandleTrafficJamMovements read it.
	/// </summary>
	private void UpdateCurrentTrafficJam() {
		if (trafficJamSettings.active)
        {
            currentTrafficJam = GetCurrentTrafficJam();
        }
        else
        {
            currentTrafficJam = null;
        }
    }

    /// <summary>
    /// Runs only in debug mode and when a ScenarioDebugLabel exists.
    /// </summary>
    private void UpdateDebugLabel()
    {
        if (null == debugLabel || HillrideDebugMode.isDebug == false)
        {
            return;
        }

        string text = string.Empty;

        text += "CurrentTimeInAir: " + Global.GetDisplayedFloat( maxTimeInAirTimer.GetTotalTime() ) + "\n";
        text += "MaxTimeInAir:     " + Global.GetDisplayedFloat(maxTimeInAir) + "\n";

        text += "CurrentHeight:    " + Global.GetDisplayedFloat( GetCurrentHeightAboveTerrain() ) + "\n";
        text += "MaxJumpHeight:    " + Global.GetDisplayedFloat( maxJumpHeight ) + "\n";

        debugLabel.SetText( "CharacterController", text );
    }

    /// <summary>
    /// Adds pushVelocity × engine power per second while down force is held, except inside a
    /// traffic jam or when disableDownForce is set. Example at full power with a 0.02 s step: +0.34
    /// in x and -1.35 in y per step.
    /// </summary>
    private void HandleDownForce() {
		if (!downForceButtonClicked) { 
			return; 
		}

		if( null == currentTrafficJam && ! disableDownForce ) {
			Vector3 downForceVector = new Vector3(pushVelocity.x, pushVelocity.y, 0.0f) * currentEnginePower;
			downForceVector *= Time.deltaTime;

			rigidbody.velocity += downForceVector;
		}
    }

		/// <summary>
		/// Debug-only arrow-key nudges applied each physics step. Left is weaker than right.
		/// </summary>
		private void HandleDebugKeys() {
		if (! HillrideDebugMode.isDebug)
        {
            return;
        }

        Vector3 vel = rigidbody.velocity;

        if (Input.GetKey(keys.debugRight))
        {
            vel.x += 0.25f;
        }
        if (Input.GetKey(keys.debugLeft))
        {
            vel.x -= 0.15f;
        }
        if (Input.GetKey(keys.debugDown))
        {
            vel.y -= 0.25f;
        }
        if (Input.GetKey(keys.debugUp))
        {
            vel.y += 0.25f;
        }

        rigidbody.velocity = vel;
    }

	/// <summary>
	/// Ramps engine power up while the car may drive and down otherwise, clamped to 0 to 1. At the
	/// default 0.3 per second a full ramp takes about 3.3 s. It is called from Update, so it uses
	/// frame time.
	/// </summary>
	private void HandleEngineStart() {
		float engineSpeed = autoDriveMode.startEngineSpeed * Time.deltaTime ;
		
		if( scenarioHandler.CarCanDrive ) {
			currentEnginePower += engineSpeed ;
		}
		else {
			currentEnginePower -= engineSpeed ;
		}
		
		if (currentEnginePower > 1f) {
			currentEnginePower = 1f;
		} else if (currentEnginePower < 0f) {
			currentEnginePower = 0f;
		}
	}


	/// <summary>
	/// Vertical distance from the body's pivot to the terrain surface directly below, ignoring
	/// ramps.
	/// </summary>
	private float GetCurrentHeightAboveTerrain() {
		return transform.position.y - GetHeightOnTerrain() ;
	}

	/// <summary>
	/// Subtracts the sphere radius, or half of the bounds' y extent for other colliders. For a
	/// sphere, a value near 0 means the collider touches the terrain.
	/// </summary>
	private float GetCurrentColliderDistanceToTerrain() {
		// assumes collider box or sphere..

		if( collider is SphereCollider ) {
			return GetCurrentHeightAboveTerrain() - ( (SphereCollider) collider ).radius ;
		}
		else {
			return GetCurrentHeightAboveTerrain() - collider.bounds.extents.y * 0.5f ;
		}
	}

	/// <summary>
	/// Same as GetCurrentHeightAboveTerrain, except that a ramp below counts as ground.
	/// </summary>
	private float GetCurrentHeightAboveTerrainOrRamp() {
		return transform.position.y - GetHeightOnTerrainOrRamp() ;
	}
	
	private float GetCurrentColliderDistanceToTerrainOrRamp() {
		// assumes collider box or sphere..
		
		if( collider is SphereCollider ) {
			return GetCurrentHeightAboveTerrainOrRamp() - ( (SphereCollider) collider ).radius ;
		}
		else {
			return GetCurrentHeightAboveTerrainOrRamp() - collider.bounds.extents.y * 0.5f ;
		}
	}

	/// <summary>
	/// Tracks the highest height above terrain while the player has control and before the last
	/// terrain part. A new record above screamHeight while rising arms the scream sound. A record
	/// above the achievement's threshold unlocks the jump-height achievement.
	/// </summary>
	private void ControlMaxJumpHeight()
    {
		if( !scenarioHandler.PlayerHasControl ) {
			return ;
		}

		if( terrainHandler.GetCurrentGroundedTerrainPartIndex() >= terrainHandler.generator.levelHandler.GetIndexOfLastPart() ) {
			return ;
		}

        float height = GetCurrentHeightAboveTerrain();

        if (height > maxJumpHeight)
        {
			maxJumpHeight = height;

			if( height > soundFxSettings.screamHeight ) {
				if( rigidbody.velocity.y > 0.1f ) {			// assure to be going up
					screamSfxTrigger = true ;
				}
			}

			// achievement
			if( ! achievmentHandler ) {
				achievmentHandler = FindObjectOfType( typeof(AchievmentHandler) ) as AchievmentHandler ;
			}

			if( null != achievmentHandler && height > achievmentHandler.achievmentList.GetUniversalNumberByKind( AchievmentList.Kind.jumpHeight ) ) {
				achievmentHandler.MarkAchievmentAsDeserved( AchievmentList.Kind.jumpHeight ) ;
			}
        }
    }

    /// <summary>
    /// Measures the current uninterrupted time in the air. The timer restarts each physics step
    /// while the rider is on a ramp, grounded, held in the air or without control. The longest time
    /// seen is kept and can unlock the time-in-air achievement.
    /// </summary>
    private void ControlMaxTimeInAir()
    {
		if( onRamp || groundedOnTerrain >= 0 || holdCharacterInAir || ! scenarioHandler.PlayerHasControl ) {
			maxTimeInAirTimer.Restart() ;
		}

		float timeInAir = maxTimeInAirTimer.GetTotalTime();
		// Because the test uses >=, an equal value also re-checks the achievement.
		if (timeInAir >= maxTimeInAir)
		{
			maxTimeInAir = timeInAir;

			// achievement
			if( ! achievmentHandler ) {
				achievmentHandler = FindObjectOfType( typeof(AchievmentHandler) ) as AchievmentHandler ;
			}

			if( null != achievmentHandler && timeInAir > achievmentHandler.achievmentList.GetUniversalNumberByKind( AchievmentList.Kind.timeInAir ) ) {
				achievmentHandler.MarkAchievmentAsDeserved( AchievmentList.Kind.timeInAir ) ;
			}
		}
	}

	/// <summary>
	/// Plays three sounds from state kept across steps. The scream plays once falling after a high
	/// jump, applause on landing after a long jump, and a liftoff shout shortly after leaving the
	/// ground fast.
	/// </summary>
	private void ControlSfxTrigger() {
		
		if( ! scenarioHandler.PlayerHasControl ) {
			return ;
		}

		// Armed in ControlMaxJumpHeight while rising, and played at the first step with y velocity
		// below -0.1.
		if( screamSfxTrigger ) {
			if( rigidbody.velocity.y < -0.1f ) {
				screamSfxTrigger = false ;
				
				if( null != soundsCollection ) {
					soundsCollection.PlaySoundFx( SoundsCollection.SoundType.Screaming ) ;
				}
			}
		}

		if( groundedOnTerrain >= 0 ) {

			// Landing after an armed long jump. The angle is 0 when the last velocity is
			// perpendicular to the hill and ±90 when parallel, so applause needs the landing to
			// run within 45 degrees of the slope. Example: 20 degrees off the slope gives |20 -
			// 90| = 70, which exceeds 45.
			if( applauseSfxTrigger ) {
				applauseSfxTrigger = false ;

				Vector3 terrainDir = terrainHandler.GetHillDirection( transform.position.x );
				Vector3 velDir = lastDirection;
				
				float angle = Vector3.Angle( terrainDir.normalized, velDir.normalized ) - 90.0f;
				
				if( Mathf.Abs( angle ) > soundFxSettings.applauseMaxAngle ) {
					
					// applauseLastContactX still holds the takeoff x here because it is only
					// updated after this block. The distance becomes the bar the next jump must
					// beat.
					applauseMaxDist = transform.position.x - applauseLastContactX ;
					
					if( null != soundsCollection ) {
						soundsCollection.PlaySoundFx( SoundsCollection.SoundType.Applaus ) ;
					}
				}
			}

			applauseLastContactX = transform.position.x;
		}
		else // airborne
		{
			// Arms applause once the horizontal distance from the last ground contact exceeds both
			// applauseJumpWidth and the best applauded distance.
			float jumpWidth = transform.position.x - applauseLastContactX;

			if(  jumpWidth > soundFxSettings.applauseJumpWidth && jumpWidth > applauseMaxDist ) {
				applauseSfxTrigger = true ;
			}
		}

		// In yippeeDelayTimer, 0 means just grounded, a positive value is a pending delay, and a
		// negative value means the jump has been handled.
		if( groundedOnTerrain >= 0 ) { // on terrain
			yippeeDelayTimer = 0.0f ;			// reset
		}
		else if( yippeeDelayTimer > 0.0f ) { // is jumping up
			yippeeDelayTimer -= Time.deltaTime ;

			if( yippeeDelayTimer <= 0.0f ) {
				// The sound plays only if the rider is still rising when the delay runs out.
				if( rigidbody.velocity.y > 0.0f ) {
					yippeeDelayTimer = -1.0f;
					
					if( soundsCollection ) {
						soundsCollection.PlaySoundFx( SoundsCollection.SoundType.Liftoff ) ;
					}
				}
			}
		}
		else if( yippeeDelayTimer == 0.0f ) { // just left terrain 
			// Only a takeoff with y velocity between yippeeMinVel and yippeeMaxVel schedules the
			// sound, delayed by (vy - min) / div. Example with defaults: vy 18 gives (18 - 12) /
			// 20 = 0.3 s. Outside the range the timer becomes -1 and nothing plays until the rider
			// is grounded again. A vy of exactly 12 gives a zero delay and is evaluated again next
			// step.
			if( rigidbody.velocity.y >= soundFxSettings.yippeeMinVel && rigidbody.velocity.y <= soundFxSettings.yippeeMaxVel ) {
				float delay = ( rigidbody.velocity.y - soundFxSettings.yippeeMinVel ) / soundFxSettings.yippeeDelayDiv ;
				yippeeDelayTimer = delay ;
			}
			else {
				yippeeDelayTimer = -1.0f ;
			}
		}
	}


	/// <summary>
	/// Saves each bag's parent, local pose and the joint's connected body. Every bag must carry a
	/// FixedJoint.
	/// </summary>
	private void SaveBagInformations()
	{
		savedBags = new BagInfo[bagLifes.bags.Length];
		for (int i = 0; i < bagLifes.bags.Length; i++)
		{
			FixedJoint joint = bagLifes.bags[i].GetComponent<FixedJoint>();
			savedBags[i] = new BagInfo();
	        savedBags[i].parent = joint.transform.parent;
	        savedBags[i].position = joint.transform.localPosition;
	        savedBags[i].rotation = joint.transform.localRotation;
	        savedBags[i].scale = joint.transform.localScale;
	        savedBags[i].connectedBody = joint.connectedBody;
		}
	}

    /// <summary>
    /// Reattaches every bag and restores lives to the bag count. It restores each bag's layer,
    /// parent and local pose and gives it a body without gravity or constraints. The old joint is
    /// removed at once and a new FixedJoint is linked to the saved body. Finally, any pending
    /// disable timer is aborted and the bag is reactivated.
    /// </summary>
    private void ResetBags()
    {
		currentLifes = bagLifes.bags.Length;
		for (int i = 0; i < bagLifes.bags.Length; i++)
		{
			bagLifes.bags[i].layer = LayerMask.NameToLayer("Bags");

	        bagLifes.bags[i].transform.parent = savedBags[i].parent;
	        bagLifes.bags[i].transform.localPosition = savedBags[i].position;
	        bagLifes.bags[i].transform.localRotation = savedBags[i].rotation;
	        bagLifes.bags[i].transform.localScale = savedBags[i].scale;

			Rigidbody rigid = bagLifes.bags[i].rigidbody;
			rigid.constraints = RigidbodyConstraints.None;
			rigid.interpolation = RigidbodyInterpolation.None;
			rigid.useGravity = false;
			
			DestroyImmediate(bagLifes.bags[i].GetComponent<FixedJoint>());
			FixedJoint joint = bagLifes.bags[i].AddComponent<FixedJoint>();
			
			joint.connectedBody = savedBags[i].connectedBody;
			
			bagLifes.bags[i].GetComponent<DisableWithTimer>().AbortTimer();
			bagLifes.bags[i].SetActiveRecursively(true);
		}
	}

    /// <summary>
    /// Judges a terrain impact from the hill direction and the pre-impact velocity; an angle of 0
    /// is a hit perpendicular to the slope. Within ±bagLifes.angle and at a relative speed of at
    /// least bagLifes.impactStrength, a bag is lost, with vibration and particles. Example:
    /// relative speed 45 and 95 degrees between hill and velocity give an angle of 5, so a bag
    /// falls. With force set the bag is lost anyway, and a null collision reads as angle 0 and
    /// strength 0.
    /// </summary>
    private void HandleBagsOnCollision(Collision collision, bool force = false)
    {
		if (!bagLifes.active) {
			return;
		}

		float angle = 0.0f;
        float impactStrength = 0.0f;

		if (collision != null)
        {
	        Vector3 terrainDir = terrainHandler.GetHillDirection(collision.transform.position.x);
	        Vector3 velDir = lastDirection;

	        impactStrength = collision.relativeVelocity.magnitude;
	        angle = Vector3.Angle(terrainDir.normalized, velDir.normalized) - 90.0f;
		}

        // Near-perpendicular impacts at or above the sound threshold play the landing sound. The
        // loss branch below sets this to false when a bag actually falls, so the landing sound and
        // the bag-loss sound do not both play.
        bool isOkay = angle <= bagLifes.angle && angle >= -bagLifes.angle && impactStrength >= soundFxSettings.impactStrength ;

		if ((angle <= bagLifes.angle && angle >= -bagLifes.angle 
			&& impactStrength >= bagLifes.impactStrength) || force)
		{
			if (null == optionState)
			{
				optionState = FindObjectOfType(typeof(OptionState)) as OptionState;
			}

			if (null != optionState && optionState.options.vibration)
			{
				Handheld.Vibrate();
			}

			if( particleSystems.active && particleSystems.hardCollisionPS != null ) {
				particleSystems.hardCollisionPS.Play( true ) ;
			}
			
			isOkay = ! LooseBag() ;
		}

		if( isOkay && soundsCollection ) {
			soundsCollection.PlaySoundFx( SoundsCollection.SoundType.Landing ) ;
		}
	}

	/// <summary>
	/// Detaches the highest-index attached bag. It removes the bag's joint, hands it the rider's
	/// velocity with gravity, moves it to the FallingBags layer and parent, and starts its disable
	/// timer. Example with 3 bags: the first loss drops index 2 and leaves 2 lives. Returns false
	/// when no lives are left.
	/// </summary>
	private bool LooseBag()
    {
        if (currentLifes < 1)
        {
            return false;
        }

		if (soundsCollection)
		{
			soundsCollection.PlaySoundFx( SoundsCollection.SoundType.LooseBag ) ;
		}

        int lastBag = currentLifes - 1;

        Rigidbody rigid = bagLifes.bags[lastBag].rigidbody;
		Destroy(bagLifes.bags[lastBag].GetComponent<FixedJoint>());

        rigid.constraints = RigidbodyConstraints.FreezePositionZ;
		rigid.velocity = rigidbody.velocity;
		rigid.interpolation = RigidbodyInterpolation.Interpolate;
        rigid.useGravity = true;

		bagLifes.bags[lastBag].layer = LayerMask.NameToLayer("FallingBags");

		bagLifes.bags[lastBag].transform.parent = bagLifes.fallingBagsObject.transform;

        DisableWithTimer withTimer = bagLifes.bags[lastBag].GetComponent<DisableWithTimer>();

        if (withTimer != null)
        {
            withTimer.StartTimer();
        }

        currentLifes--;
        return true;
    }

	/// <summary>
	/// Cuts speed by the share of the impact angle past degreeOfEfficiency: n = ((angle - d) / 90)
	/// / (90 / d), clamped to 0 to 1. With d = 90, an impact at 135 degrees gives n = 0.5 and
	/// halves the speed, while 90 degrees or less costs nothing. SetCharacterSpeed ignores results
	/// below the auto-drive minimum.
	/// </summary>
	private void HandleSpeedOnTerrainCollision(Collision collision) {
		if (!speedOnTerrainCollision.active) {
			return;
		}

        Vector3 terrainDir = terrainHandler.GetHillDirection(collision.transform.position.x);
        Vector3 velDir = lastDirection;

        float angle = Vector3.Angle(terrainDir.normalized, velDir.normalized);

        float x = angle;
        if (x < 0)
        {
            x *= -1f;
        }

        float termN = (x - speedOnTerrainCollision.degreeOfEfficiency) / 90f;
        float n = termN / (90f / speedOnTerrainCollision.degreeOfEfficiency);

        if (n < 0)
        {
            n = 0;
        }
        else if (n > 1)
        {
            n = 1;
        }

        float m = rigidbody.velocity.magnitude;
        m -= m * n;

        SetCharacterSpeed(m);
    }

	/// <summary>
	/// Holding the push mouse button takes priority over the air and ground drag values.
	/// </summary>
	private void HandleSlowDownEffect() {
		// set drag depending on slow down effect
		if (!slowDownEffect.active) {
			rigidbody.drag = 0.0f;
			return;
		}

		if( Input.GetMouseButton( keys.pushMouseIndex ) ) {
			rigidbody.drag = slowDownEffect.dragOnPush ;
		}
		else if( groundedOnTerrain < 0 ) {
			rigidbody.drag = slowDownEffect.dragInAir ;
		}
		else {
			rigidbody.drag = slowDownEffect.dragOnDefault ;
		}
	}

	// there is always one position of a terrain index on x == transform.position.x
	public float GetHeightOnTerrain() {					
		// Casts a ray straight down from the pivot against the terrain layer only and returns the
		// y of the hit point.
		Ray ray = new Ray( transform.position, new Vector3(0,-1,0) );
		int layerMask = ( 1 << TerrainHandler.TERRAIN_LAYER );

		RaycastHit hitInfo;
		Physics.Raycast( ray, out hitInfo, Mathf.Infinity, layerMask );

		return hitInfo.point.y ;
	}

	public float GetHeightOnTerrainOrRamp() {					
		Ray ray = new Ray( transform.position, new Vector3(0,-1,0) );
		// Adds the ramp layer to the mask, so a ramp lying above the terrain is hit first.
		int layerMask = ( 1 << TerrainHandler.TERRAIN_LAYER ) |  ( 1 << RAMP_LAYER );

		RaycastHit hitInfo;
		Physics.Raycast( ray, out hitInfo, Mathf.Infinity, layerMask );

		return hitInfo.point.y ;
	}
	
	/// <summary>
	/// Snaps the body onto the terrain below, half a radius above it. It briefly sets velocity to
	/// the hill direction so UpdateRotation(true) snaps the model to the slope, then moves the
	/// model. Finally it restores the previous velocity with y set to zero.
	/// </summary>
	public void GroundToTerrain()
    {
		Vector3 pos = transform.position;
		pos.y = GetHeightOnTerrain() + GetComponent<SphereCollider>().radius / 2;

		transform.position = pos;

        Vector3 velocity = rigidbody.velocity;

        rigidbody.velocity = terrainHandler.GetCurrentPlayerHillDirection();
		UpdateRotation(true);
		TransferMovements();

        velocity.y = 0;
        rigidbody.velocity = velocity;
    }
	
	/// <summary>
	/// Called on terrain contact. It marks the collision that enables down force, applies the
	/// angle-based speed loss, and checks for bag loss only while currentStunt is empty.
	/// </summary>
	public void MarkAsTerrainCollided(Collision collision) {
        hadTerrainCollision = true;

		HandleSpeedOnTerrainCollision( collision ) ;

		if( currentStunt.Length == 0 ) {
			HandleBagsOnCollision( collision ) ;
		}
	}

	/// <summary>
	/// terrainIndex must be 0 or 1. When both slots are grounded, slot 0 wins.
	/// </summary>
	public void MarkAsTerrainGrounded(int terrainIndex, bool grounded) {
		
		groundedOnTerrains[terrainIndex] = grounded;
		
		if (groundedOnTerrains[0]) {
			groundedOnTerrain = 0 ;
		}
		else if (groundedOnTerrains[1]) {
			groundedOnTerrain = 1 ;
		}
		else {
			groundedOnTerrain = -1 ;
		}
	}
	
	private Vector3 GetNewModelPosition() {
		return transform.position + modelDeltaPosition + currentTrafficJamPos;
	}
	
	private Vector3 GetNewModelRotation() {
		return new Vector3(0, 0, -currentZRotation) + modelDefaultRotation + currentTrafficJamRot;
	}
	
	
	/// <summary>
	/// Copies the body position and model rotation, plus the model offsets and the traffic-jam
	/// offset, onto both the visible receiver and the character collider so they move together.
	/// </summary>
	public void TransferMovements() {
		Vector3 pos = GetNewModelPosition();
		characterReceiver.transform.position = pos;
		characterCollider.transform.position = pos;

        Quaternion rot = Quaternion.Euler(GetNewModelRotation());
		characterReceiver.transform.rotation = rot;
		characterCollider.transform.rotation = rot;
	}

    /// <summary>
    /// Counts coins collected in quick succession before the last terrain part. A gap longer than
    /// coinCollectTime since the previous coin restarts the count. Example with defaults: coins 0.3
    /// s apart reach 5 on the fifth coin and set pimpTimer to 6 s, while a 0.5 s gap resets the
    /// count to 1.
    /// </summary>
    public void ReportCoin()
	{
        if (terrainHandler.GetCurrentGroundedTerrainPartIndex() < terrainHandler.generator.levelHandler.GetIndexOfLastPart())
        {
            if (coinCountTimer.GetTotalTime() > pimpCarSettings.coinCollectTime)
            {
                coinCounter = 0;
            }

            coinCountTimer.Restart();
            coinCounter++;
            if (coinCounter >= pimpCarSettings.coinCollectNum)
            {
                pimpTimer = pimpCarSettings.pimpUpTime;
           	}
		}
	}

    /// <summary>
    /// Stops backward rolling while driving is disabled, and keeps forward motion.
    /// </summary>
    private void HandleDontDriveBack()
    {
        Vector3 vel = rigidbody.velocity;
        if (vel.x <= 0)
        {
            vel.x = 0;
            rigidbody.velocity = vel;
        }
    }
	
	/// <summary>
	/// Keeps the rider moving forward. Backward x speed is removed, and x below minVelocities is
	/// replaced by the hill direction times minVelocities (halved while crashed) plus one step of
	/// gravity. On rising or flat ground, y gets the matching climb. The whole velocity is then
	/// scaled by engine power, so every step shrinks it while power is below 1; at power 0.5 it
	/// halves.
	/// </summary>
	private void HandleAutoMovement() {
		if (!autoDriveMode.active) {
			return;
		}
		
		float crashSlowDown = 1f;
		
		Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
		AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo( 0 );
		if( stateInfo.nameHash == ANI_CRASH ) {
			crashSlowDown = 0.5f;
		}
	
		Vector3 velocity = rigidbody.velocity;
		Vector3 normalize = terrainHandler.GetCurrentPlayerHillDirection().normalized;

        Vector3 gravitySpeed = Physics.gravity * Time.deltaTime;
		
        if (velocity.x < 0) {
            velocity.x = 0;
        }

        if (velocity.x < autoDriveMode.minVelocities)
        {
            velocity.x = normalize.x * autoDriveMode.minVelocities * crashSlowDown + gravitySpeed.x;
        }

        // gravity.y is negative, so subtracting it adds one step of lift that offsets gravity on
        // the climb.
        if (groundedOnTerrain >= 0 
            && velocity.x < autoDriveMode.minVelocities && normalize.y >= 0)
        {
            velocity.y = normalize.y * autoDriveMode.minVelocities * crashSlowDown - gravitySpeed.y;
        }

		rigidbody.velocity = velocity * currentEnginePower;

		Debug.DrawRay( transform.position, rigidbody.velocity, Color.yellow ) ;
	}
	
	/// <summary>
	/// Rescales the velocity to maxSpeed while keeping its direction. Example: a speed of 80 with a
	/// limit of 60 scales each component by 0.75.
	/// </summary>
	private void HandleMaxSpeed() {
		if (!maxSpeed.active) {
			return;
		}
		
		Vector3 vec = rigidbody.velocity;
		float speed = vec.magnitude;
		
		if (speed <= maxSpeed.maxSpeed) {
			return;
		}
		
		float amount = maxSpeed.maxSpeed/speed;
		Vector3 newVec = new Vector3(vec.x * amount, vec.y * amount, vec.z * amount);
		
		rigidbody.velocity = newVec;
	}

    /// <summary>
    /// Records when the rider was last in FAST, and last in the air or in a stunt.
    /// </summary>
    private void SaveStuntState()
    {
			Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
			AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.nameHash == ANI_FAST)
            {
                lastTimeFast = Time.time;
            }

            if (stateInfo.nameHash == ANI_AIR_IDLE
                || STUNT_ANIS.Contains(stateInfo.nameHash) )
            {
                lastTimeAir = Time.time;
            }
    }
	
	/// <summary>
	/// Decides each frame whether down force is held. Without control, or before the first terrain
	/// contact, it is off. In the air (AIR_IDLE or JUMP) it needs a press gesture or a drag whose
	/// major direction is down. On the ground, any touch or the left mouse button holds it.
	/// </summary>
	private void CheckDownForce() {
		if (!scenarioHandler.PlayerHasControl || ! hadTerrainCollision) {
			downForceButtonClicked = false;
			return;
		}
		
		Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
		AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo(0);
		
		if (stateInfo.nameHash == ANI_AIR_IDLE
			|| stateInfo.nameHash == ANI_JUMP) {

			int downPress = GesturesManager.Instance.GetIndexForGestureTypes( GestureType.Press ) ;
			
			downForceButtonClicked = downPress != GesturesManager.INVALID ;

			if( downPress == GesturesManager.INVALID ) {
				int dragIndex = GesturesManager.Instance.GetIndexForGestureTypes( GestureType.Drag ) ;

				if( dragIndex != GesturesManager.INVALID ) {
					if( GesturesManager.Instance.GetMajorDirection( dragIndex ) == GestureMajorDirection.Down ) {
						downForceButtonClicked = true ;
					}
				}
			}
		}
		else {
			downForceButtonClicked = Input.touchCount > 0 || Input.GetMouseButton(0);
		}
    }
	
	/// <summary>
	/// Does two jobs each frame while driving. In JUMP or AIR_IDLE, a swipe or finished drag sets
	/// the stunt trigger whose direction it matches, checked in the order below. It also tracks the
	/// running state, so a stunt counts as completed only when the animator returns to AIR_IDLE,
	/// and CRASH discards it. Example: a swipe up and to the right, (1,1), matches SCREAM_DIR with
	/// a dot product of 1.
	/// </summary>
	private void CheckStunt() {
		Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
		AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo(0);

		// check for stunt activation
		// is the player able to activate stunts in this state?

		if( EARLY_STUNTS_ACTIVATION_STATES.Contains( stateInfo.nameHash ) || LATE_STUNTS_ACTIVATION_STATES.Contains( stateInfo.nameHash ) ) {

			// check for gestures for setting stunt trigger idle->stunt
			int gestureIndex = GesturesManager.Instance.GetIndexForGestureTypes( GestureType.Swipe | GestureType.DragEnded );

			if( gestureIndex != GesturesManager.INVALID ) {
				Vector2 stuntGestureDir = GesturesManager.Instance.GetDirection( gestureIndex ) ;
				Vector2 stuntGestureDirN = stuntGestureDir.normalized ;

				if( Vector2.Dot( stuntGestureDirN, ROCKET_AIR_DIR ) > STUNT_DIR_COS ) {
					ani.SetTrigger( ANI_TRIGGER_ROCKET_AIR ) ;
				}
				else if( Vector2.Dot( stuntGestureDirN, SCREAM_DIR ) > STUNT_DIR_COS ) {
					ani.SetTrigger( ANI_TRIGGER_SCREAM ) ;
				}
				else if( Vector2.Dot( stuntGestureDirN, SPREAD_EAGLE_DIR ) > STUNT_DIR_COS ) {
					ani.SetTrigger( ANI_TRIGGER_SPREAD_EAGLE ) ;
				}
				else if( Vector2.Dot( stuntGestureDirN, BACKSCRATCHER_DIR ) > STUNT_DIR_COS ) {
					ani.SetTrigger( ANI_TRIGGER_BACKSCRATCHER ) ;
				}
				else if( Vector2.Dot( stuntGestureDirN, BACKFLIP_DIR ) > STUNT_DIR_COS ) {
					ani.SetTrigger( ANI_TRIGGER_BACKFLIP ) ;
				}
				else if( Vector2.Dot( stuntGestureDirN, FRONTFLIP_DIR ) > STUNT_DIR_COS ) {
					ani.SetTrigger( ANI_TRIGGER_FRONTFLIP ) ;
				}
				else if( Vector2.Dot( stuntGestureDirN, F360_DIR ) > STUNT_DIR_COS ) {
					ani.SetTrigger( ANI_TRIGGER_360 ) ;
				}
				else if( Vector2.Dot( stuntGestureDirN, DAFFY_DIR ) > STUNT_DIR_COS ) {
					if( ! EARLY_STUNTS_ACTIVATION_STATES.Contains( stateInfo.nameHash ) ) { // Daffy only during air
						ani.SetTrigger( ANI_TRIGGER_DAFFY ) ;
					}
				}
			}
		}
		else {
            // Outside the stunt states, the tap data is cleared.
            ResetStuntTapData();
		}

		// set stunt to be completed when a stunt animation is running,
		// complete it when being back in air idle
		
		if( stuntToBeCompleted == Stunts.None ) {

			// Only the current state is inspected, so a stunt is picked up once its animation is
			// the active state, not during the transition into it.
			if( stateInfo.nameHash == ANI_360 ) {
				stuntToBeCompleted = Stunts.Stunt360 ;
			}
			else if( stateInfo.nameHash == ANI_DAFFY ) {
				stuntToBeCompleted = Stunts.Daffy ;
			}
			else if( stateInfo.nameHash == ANI_BACKFLIP ) {
				stuntToBeCompleted = Stunts.Backflip ;
			}
			else if( stateInfo.nameHash == ANI_SPREAD_EAGLE ) {
				stuntToBeCompleted = Stunts.SpreadEagle ;
			}
			else if( stateInfo.nameHash == ANI_BACKSCRATCHER ) {
				stuntToBeCompleted = Stunts.Backscratcher ;
			}
			else if( stateInfo.nameHash == ANI_ROCKET_AIR ) {
				stuntToBeCompleted = Stunts.RocketAir ;
			}
			else if( stateInfo.nameHash == ANI_SCREAM ) {
				stuntToBeCompleted = Stunts.ScreamingShout ;
			}
			else if( stateInfo.nameHash == ANI_FRONTFLIP ) {
				stuntToBeCompleted = Stunts.Frontflip ;
			}
			else {
				stuntToBeCompleted = Stunts.None ;
			}
		}
		else if( stateInfo.nameHash == ANI_AIR_IDLE ) { // there is a stunt to be completed, we are back in air idle again
			// Completing the stunt here, before CheckLanding runs later in the frame, lets it
			// count in the landing's score.
			AddCompletedStunt( stuntToBeCompleted ) ;			
			stuntToBeCompleted = Stunts.None ;
		}
		else if( stateInfo.nameHash == ANI_CRASH ) { // a crash ends the stunt uncompleted
			stuntToBeCompleted = Stunts.None ;
		}
	}
	
	private void ResetStuntTapData() {
		stuntLastTapTime = 0.0f ;
		stuntTapCounter = 0 ;
	}

	/// <summary>
	/// Spawns the crash effect offset from the rider and parents it for 1 s so it follows. It then
	/// detaches the effect and stops emission so live particles finish where they are, and destroys
	/// it after another second.
	/// </summary>
	private IEnumerator CrashParticleAni() {
		
		GameObject crashParticles = Instantiate( crashParticleSystem, transform.position + new Vector3( 3.0f, 0.0f, -3.0f ), Quaternion.identity) as GameObject ;

		if( null == crashParticles ) {
			yield break ;
		}
		
		crashParticles.transform.parent = transform ;

		yield return new WaitForSeconds( 1.0f ) ;

		// no true "start-end" life cycle of particle system -> no need to set to false
		crashParticles.transform.parent = null ;
		foreach( ParticleSystem ps in crashParticles.transform.GetComponentsInChildren<ParticleSystem>() ) {
			ps.enableEmission = false ;
		}

		yield return new WaitForSeconds( 1.0f ) ;

		Destroy( crashParticles ) ;
	}

	/// <summary>
	/// Same lifecycle as the crash effect, spawned at the rider's position and destroyed 0.8 s
	/// after emission stops.
	/// </summary>
	private IEnumerator LandingParticleAni() {
		
		GameObject landingParticles = Instantiate( landingParticleSystem, transform.position, Quaternion.identity) as GameObject ;
		
		if( null == landingParticles ) {
			yield break ;
		}
		
		landingParticles.transform.parent = transform ;
		
		yield return new WaitForSeconds( 1.0f ) ;
		
		// no true "start-end" life cycle of particle system -> no need to set to false
		landingParticles.transform.parent = null ;
		foreach( ParticleSystem ps in landingParticles.transform.GetComponentsInChildren<ParticleSystem>() ) {
			ps.enableEmission = false ;
		}
		
		yield return new WaitForSeconds( 0.8f ) ;
		
		Destroy( landingParticles ) ;
	}

    /// <summary>
    /// Every frame, the emission of each particle system under fastParticleSystemsParent is set to
    /// whether the animator is in FAST.
    /// </summary>
    private void CheckFastDriving()
    {
        Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
        AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo(0);

		if( stateInfo.nameHash == ANI_FAST ) {
			foreach( ParticleSystem ps in fastParticleSystemsParent.transform.GetComponentsInChildren<ParticleSystem>() ) {
				ps.enableEmission = true ;
			}
		}
		else {
			foreach( ParticleSystem ps in fastParticleSystemsParent.transform.GetComponentsInChildren<ParticleSystem>() ) {
				ps.enableEmission = false ;
			}
		}
    }

	/// <summary>
	/// Crashes a stunt that is still playing when the collider comes within crashEpsilon of the
	/// terrain, unless the animator is already heading back to AIR_IDLE or into CRASH. Ramps are
	/// not counted as ground here.
	/// </summary>
	private void CheckCrash() {
		
		Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
		AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo( 0 );

		if( stateInfo.nameHash != ANI_CRASH ) { // currently not crashed 

			float distColTerrain = GetCurrentColliderDistanceToTerrain() ;
			AnimatorStateInfo nextStateInfo = ani.GetNextAnimatorStateInfo( 0 ) ;
					
			if( distColTerrain < crashSettings.crashEpsilon && STUNT_ANIS.Contains( stateInfo.nameHash ) && ANI_AIR_IDLE != nextStateInfo.nameHash && stateInfo.nameHash != ANI_CRASH && nextStateInfo.nameHash != ANI_CRASH ) {

				if( null != soundsCollection ) {
					soundsCollection.PlaySoundFx( SoundsCollection.SoundType.Crash ) ;
				}

				Debug.Log( string.Format( "crash because stunt {0} not completed and height = {1}", stateInfo.nameHash, distColTerrain ) ) ;

				ani.SetTrigger( ANI_TRIGGER_CRASH );
				StartCoroutine( CrashParticleAni() ) ;

				++crashCounter;
			}
		}
	}

	
	/// <summary>
	/// Updated on every frame with exactly two touches, so it holds the time of the last such
	/// frame.
	/// </summary>
	private void SaveTwoFingersDownTime() {
		if( Input.touchCount == 2 ) {
			twoFingersDownTime = Time.time ;
		}
	}
	
	/// <summary>
	/// Shifts both histories one slot toward the end, dropping the oldest value, then stores the
	/// newest at index 0. It is called once per Update, before CheckLanding.
	/// </summary>
	private void UpdateHistoryValues() {

		heightAboveTerrainHistory[5] = heightAboveTerrainHistory[4];	
		heightAboveTerrainHistory[4] = heightAboveTerrainHistory[3];
		heightAboveTerrainHistory[3] = heightAboveTerrainHistory[2];
		heightAboveTerrainHistory[2] = heightAboveTerrainHistory[1];
		heightAboveTerrainHistory[1] = heightAboveTerrainHistory[0];
		
		heightAboveTerrainHistory[0] = GetCurrentColliderDistanceToTerrain() ;

		speedHistory[11] = speedHistory[10];
		speedHistory[10] = speedHistory[9];
		speedHistory[9] = speedHistory[8];
		speedHistory[8] = speedHistory[7];
		speedHistory[7] = speedHistory[6];
		speedHistory[6] = speedHistory[5];
		speedHistory[5] = speedHistory[4];
		speedHistory[4] = speedHistory[3];
		speedHistory[3] = speedHistory[2];
		speedHistory[2] = speedHistory[1];
		speedHistory[1] = speedHistory[0];

		speedHistory[0] = rigidbody.velocity.x ;
	}

	/// <summary>
	/// True if any of the last 12 frames' x velocities exceeds value.
	/// </summary>
	private bool DoesSpeedHistoryContainValueGreaterThan( float value ) {

		for( int i = speedHistory.Length - 1; i >= 0; i-- ) {
			if( speedHistory[i] > value ) {
				return true ;
			}
		}

		return false ;
	}

	/// <summary>
	/// A landing is a sign change in the collider's terrain distance: the three older frames above
	/// zero and the three newest strictly below. The pattern matches on only one frame per
	/// touchdown. Unless the rider is crashing, it then plays the landing sound and particles and
	/// scores the combo.
	/// </summary>
	private void CheckLanding() {

		// landing detection - is silly: we check whether there has been a state where height above terrain was less than epsilon? &&
		// was greater than some threshold before

		Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
		AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo(0) ;
		AnimatorStateInfo nextStateInfo = ani.GetNextAnimatorStateInfo(0) ;
			
		if( ANI_CRASH != stateInfo.nameHash && ANI_CRASH != nextStateInfo.nameHash &&
				heightAboveTerrainHistory[5] > 0.0f && heightAboveTerrainHistory[4] > 0.0f && heightAboveTerrainHistory[3] > 0.0f
				&& heightAboveTerrainHistory[2] < 0.0f && heightAboveTerrainHistory[1] < 0.0f && heightAboveTerrainHistory[0] < 0.0f ) {

			if( null != soundsCollection ) {
				soundsCollection.PlaySoundFx( SoundsCollection.SoundType.Land ) ;
			}

			StartCoroutine( LandingParticleAni() ) ;

			FinishStuntsCombo() ;
		}
	}
	
    /// <summary>
    /// Runs every physics step in CRASH. It removes speedDecreasing × step from the speed (4 per
    /// 0.02 s step with defaults), subject to the minimum in SetCharacterSpeed. It then clears the
    /// combo and fixes x velocity at 90% of minVelocities, which is 3.6 with defaults.
    /// </summary>
    private void HandleCrash() {
		Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
		AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo(0);

		if (stateInfo.nameHash == ANI_CRASH) {

            SetRelCharacterSpeed(Time.fixedDeltaTime * crashSettings.speedDecreasing);
            ResetStuntsCombo();

            Vector3 velCrash = rigidbody.velocity;
			velCrash.x = autoDriveMode.minVelocities * 0.9f;
			rigidbody.velocity = velCrash;
		} 
	}

	/// <summary>
	/// Requests a jump when the rider is in a ground state, the collider is within
	/// jumpGroundEpsilon of terrain or ramp, an upward swipe or drag is seen, and jumpTimeout has
	/// passed since the last jump. The force itself is applied in FixedUpdate through doJump.
	/// </summary>
	private void CheckJump() {

		Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
		AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo( 0 );

		float distColTerrain = GetCurrentColliderDistanceToTerrainOrRamp() ;

		if( JUMP_ACTIVATION_STATES.Contains( stateInfo.nameHash ) && distColTerrain < jumpSettings.jumpGroundEpsilon ) {
			int slideUpIndex = GesturesManager.Instance.GetIndexForGestureTypes( GestureType.Swipe | GestureType.Drag | GestureType.DragEnded ) ;

			if( slideUpIndex != GesturesManager.INVALID ) {

				if( GesturesManager.Instance.GetMajorDirection( slideUpIndex ) == GestureMajorDirection.Up && Time.time - jumpSettings.jumpTimeout > lastJumpTime ) {
					doJump = true ;

					// Clears pending 360 and frontflip triggers so they are not carried into the
					// jump.
					ani.ResetTrigger( ANI_TRIGGER_360 ) ;
					ani.ResetTrigger( ANI_TRIGGER_FRONTFLIP ) ;

					ani.SetTrigger( ANI_TRIGGER_JUMP ) ;

					// A drag that is still running is reset, so the same gesture is not read
					// again.
					if( GesturesManager.Instance.GetGestureType( slideUpIndex ) == GestureType.Drag ) {
						GesturesManager.Instance.ResetGestureData( slideUpIndex ) ;
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns the hill direction by 90 degrees in the xy plane through a cross product with
	/// -forward. Example: a hill direction of (1,0,0) gives (0,1,0), and a downhill slope gives a
	/// normal tilted forward.
	/// </summary>
	private Vector3 GetTerrainNormalAtCurrentPos() {

		Vector3 hillVec = terrainHandler.GetHillDirection( transform.position ) ;
		Vector3 hillN = hillVec.normalized ;
		Vector3 jump = Vector3.Cross( hillN, -Vector3.forward ) ;

		return jump.normalized ;
	}

	/// <summary>
	/// Applies the requested jump once, along the terrain normal, with a force that scales with x
	/// speed: 500 × vx × 0.08, clamped to 225–500 with defaults. Example: vx 10 gives 400, vx 4
	/// gives 160 raised to 225, and vx 15 gives 600 lowered to 500. It also starts a fresh combo.
	/// </summary>
	private void HandleJump() {
		if( doJump ) {
			if( null != soundsCollection ) {
				soundsCollection.PlaySoundFx( SoundsCollection.SoundType.Jump );
			}

			Vector3 jump = GetTerrainNormalAtCurrentPos() ;
			float force = Mathf.Clamp( jumpSettings.jumpForce * rigidbody.velocity.x * 0.08f, jumpSettings.jumpForce * 0.45f, jumpSettings.jumpForce ) ;
			
			Debug.Log( string.Format( "JUMP, force[{0}], velocity[{1}]", force, rigidbody.velocity.x ) ) ;

			rigidbody.AddForce( jump * force );
			lastJumpTime = Time.time ;

			doJump = false ;

			StartNewStuntsCombo() ;
		}
	}
	
	/// <summary>
	/// Inside a jam, eases the model toward the dodge z offset and yaws it in a sine wave, one
	/// half-wave per car across the jam's x interval. It also slows the rider and plays brake and
	/// honk sounds. Outside a jam, the targets return to zero and the sound state resets.
	/// </summary>
	private void HandleTrafficJamMovements()
    {
        if (null != currentTrafficJam)
		{
			destTrafficJamPos = new Vector3(0, 0, trafficJamSettings.doudgeZPosition);

			TrafficJam.Interval interval = currentTrafficJam.GetInterval();
			float x = (transform.position.x - interval.beginX) / (interval.endX - interval.beginX);
			x *= currentTrafficJam.numCars;

            // The yaw amplitude fades with speed: full maxCarRotate at minVelocities and none at
            // maxFadeSpeed. Example with defaults: vx 12 gives (12 - 4) / 16 = 0.5, inverted to
            // 0.5, so 10 degrees.
            float diff = rigidbody.velocity.x - autoDriveMode.minVelocities;
            float diffF = trafficJamSettings.maxFadeSpeed - autoDriveMode.minVelocities;
            float speedInterpol = diff/diffF;

            speedInterpol = Mathf.Clamp(speedInterpol, 0f, 1f);
            speedInterpol = 1f - speedInterpol;

            speedInterpol *= trafficJamSettings.maxCarRotate;

			destTrafficJamRot = new Vector3(0, Mathf.Sin(x * Mathf.PI) * speedInterpol, 0);
			SetRelCharacterSpeed(trafficJamSettings.speedDecreasing * Time.fixedDeltaTime);

            hasTouchedTrafficJam = true;

			// The brake sound is considered once per jam entry and plays only when entering faster
			// than maxFadeSpeed.
			if (!jamSfxTrigger)
			{  
				if (rigidbody.velocity.x > trafficJamSettings.maxFadeSpeed && soundsCollection!=null)
				{
					soundsCollection.PlaySoundFx(SoundsCollection.SoundType.JamBrake);
				}

				jamSfxTrigger = true;
			}

			//honnk honnk
			if (honkSfxDelay > 0f)
			{
				// Counts down, and a honk plays when the delay reaches zero; a new random delay in
				// the honk range is then drawn below. On entry the delay is -1, so the first honk
				// waits one drawn delay.
				honkSfxDelay -= Time.deltaTime;

				if (honkSfxDelay <= 0)
				{
					if (soundsCollection != null)
					{
						soundsCollection.PlaySoundFx(SoundsCollection.SoundType.JamHonk);
					}
				}
			}

			if (honkSfxDelay <= 0f)
			{
				honkSfxDelay =
					UnityEngine.Random.Range(soundFxSettings.jamHonkDelayMin, soundFxSettings.jamHonkDelayMax);
			}
		}
		else
		{
			jamSfxTrigger = false;

			honkSfxDelay = -1f;

			destTrafficJamPos = new Vector3(0, 0, 0);
			destTrafficJamRot = new Vector3(0, 0, 0);
		}

		// Position eases at smoothPosSpeed per second, while rotation jumps straight to its
		// target.
		currentTrafficJamPos += (destTrafficJamPos - currentTrafficJamPos) * trafficJamSettings.smoothPosSpeed * Time.deltaTime;
		currentTrafficJamRot = destTrafficJamRot;
	}

	/// <summary>
	/// Returns the first active jam whose collider spans the rider's x, and only while the rider is
	/// no higher than TrafficJamHeight above the hill. Jumping high over a jam therefore returns
	/// null.
	/// </summary>
	private TrafficJam GetCurrentTrafficJam()
	{
		int foundJamIndex = -1;
		Vector3 characterPosition = transform.position;

		for (int i=0; i < trafficJamHandler.TrafficJams.Length; i++)
		{
			if( ! trafficJamHandler.TrafficJams[i].gameObject.active ) {
				continue ;
			}

			Bounds bounds = trafficJamHandler.TrafficJams[i].collider.bounds;
			if (characterPosition.x >= bounds.min.x && characterPosition.x <= bounds.max.x)
			{
				foundJamIndex = i;
				break;
			}
		}

		if (foundJamIndex < 0)
		{
			return null;
		}

		
		float hillHeight = terrainHandler.GetHillHeightOnPosition(characterPosition);
		float height = hillHeight + trafficJamSettings.TrafficJamHeight;

		if (characterPosition.y <= height)
		{
			 return trafficJamHandler.TrafficJams[foundJamIndex];
		}

		return null;
	}

    /// <summary>
    /// Rescales the velocity to the given magnitude, keeping its direction, but only when
    /// auto-drive is active and the result is at least minVelocities. Otherwise the velocity is
    /// left unchanged, so callers of this method cannot push speed below the minimum.
    /// </summary>
    private void SetCharacterSpeed(float speed)
    {
        Vector3 velocity = rigidbody.velocity;
        float currentSpeed = velocity.magnitude;

        float amount = speed / currentSpeed;
        Vector3 newVelocity = new Vector3(velocity.x * amount, velocity.y * amount, velocity.z * amount);

        if ( autoDriveMode.active && newVelocity.magnitude >= autoDriveMode.minVelocities )
        {
            rigidbody.velocity = newVelocity;
        }
    }

    /// <summary>
    /// Reduces speed by the given amount through SetCharacterSpeed, which applies the same minimum
    /// rule.
    /// </summary>
    private void SetRelCharacterSpeed(float speed)
    {
        SetCharacterSpeed(rigidbody.velocity.magnitude - speed);
    }

    /// <summary>
    /// Takes effect only while holdCharacterInAir is set through HoldCharacterInAir.
    /// </summary>
    private void HandleCharacterHoldingInAir()
    {
        if (!holdCharacterInAir)
        {
            return;
        }

		Vector3 vel = rigidbody.velocity ;

		// X speed approaches speedOnFly at rate hasFlySpeedAfterSec per second. Y speed is damped
		// at rate backwardVectorStrength per second and gravity is cancelled for this step.
		vel.x += ( holdInAir.speedOnFly - rigidbody.velocity.x) * holdInAir.hasFlySpeedAfterSec * Time.deltaTime ;
		vel.y -= vel.y * holdInAir.backwardVectorStrength * Time.deltaTime + Physics.gravity.y * Time.deltaTime ;

		rigidbody.velocity = vel ;

		Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();

		// "is high in air" to avoid start particle system
		ani.SetFloat( ANI_PARAM_HEIGHT, 2.0f ) ;
	}

    /// <summary>
    /// Pulls the rider toward the terrain in proportion to height: vy drops by height × pushFactor
    /// per second. Example: 10 units up, a factor of 0.5 and a 0.02 s step remove 0.1 per step.
    /// </summary>
    private void HandlePushDownToGround()
    {
		if (!pushDownToGround || !pushDown.active)
        {
			return;
		}

		Vector3 vel = rigidbody.velocity;
		float characterY = transform.position.y;
		float terrainY = GetHeightOnTerrain();

		float deltaY = characterY - terrainY;
		vel.y += deltaY * pushDown.pushFactor * -Time.deltaTime;

		rigidbody.velocity = vel;
	}

    /// <summary>
    /// Height is measured to terrain or ramp, so on a ramp the animator sees ground-level height.
    /// </summary>
    private void SetAnimParameters()
    {
		Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
		
		float height = GetCurrentHeightAboveTerrainOrRamp();
		float speed = rigidbody.velocity.x;

		ani.SetFloat( ANI_PARAM_SPEED, speed ) ;
		ani.SetFloat( ANI_PARAM_HEIGHT, height ) ;
    }

    /// <summary>
    /// Plays the "Ride" state at a rate of x speed / 20, for example 1.5× at 30. Other states play
    /// at normal speed.
    /// </summary>
    private void SetAnimSpeed()
    {
		Animator ani = characterModel.GetComponent<CharacterModel>().MeshAni.GetComponent<Animator>();
		
		AnimatorStateInfo stateInfo = ani.GetCurrentAnimatorStateInfo(0);
		
		if (stateInfo.nameHash == Animator.StringToHash("Base Layer.Ride"))
        {
			ani.speed = rigidbody.velocity.x / 20f;
		}
        else
        {
			ani.speed = 1.0f;
		}
    }

    /// <summary>
    /// Sets x velocity to 10 and keeps y.
    /// </summary>
    private void hardBrake()
    {
        Vector3 velocity = rigidbody.velocity;
        velocity.x = 10f;
        rigidbody.velocity = velocity;
    }

    /// <summary>
    /// Classifies recorded touches. With slots 0 and 1 set but not 2 and 3, the single swipe from
    /// slot 0 to slot 1 is named by its dominant direction: right RocketAir, up Helicopter, left
    /// Backscratcher, down Airborne. With all four set, two swipes (0→2 and 1→3) more than 10
    /// degrees apart name a flip by whether slot 1 is above slot 3. Otherwise a longer second swipe
    /// gives SpreadEagle and a shorter one Daffy. Ties give an empty name, and the slots are
    /// cleared either way.
    /// </summary>
    private string GetTrickName()
    {
        if (mouseButtonPos[0] != new Vector3(0, 0, 0) && mouseButtonPos[1] != new Vector3(0, 0, 0))
        {
            string outPut = string.Empty;
            if (mouseButtonPos[2] != new Vector3(0, 0, 0) && mouseButtonPos[3] != new Vector3(0, 0, 0))
            {
                Vector2 directionSwipe1 = new Vector2(mouseButtonPos[2].x, mouseButtonPos[2].y) - new Vector2(mouseButtonPos[0].x, mouseButtonPos[0].y);
                Vector2 directionSwipe2 = new Vector2(mouseButtonPos[3].x, mouseButtonPos[3].y) - new Vector2(mouseButtonPos[1].x, mouseButtonPos[1].y);
                float angle = Vector2.Angle(directionSwipe1, directionSwipe2);

                Debug.Log("Grad: " + angle);
                if (mouseButtonPos[1].y > mouseButtonPos[3].y && angle > 10)
                {
                    outPut = "Frontflip";
                }
                else if (mouseButtonPos[1].y < mouseButtonPos[3].y && angle > 10)
                {
                    outPut = "Backflip";
                }
                else if (directionSwipe2.magnitude > directionSwipe1.magnitude)
                {
                    outPut = "SpreadEagle";
                }
                else if (directionSwipe2.magnitude < directionSwipe1.magnitude)
                {
                    outPut = "Daffy";
                }
            }
            else
            {
                Vector2 endSwipe = new Vector2(mouseButtonPos[1].x, mouseButtonPos[1].y) - new Vector2(mouseButtonPos[0].x, mouseButtonPos[0].y);
                // x > y together with x > -y means x exceeds |y|, so the swipe is mostly
                // rightward.
                if (endSwipe.x > endSwipe.y && endSwipe.x > endSwipe.y * -1)
                {

                    outPut = "RocketAir";
                }
                else if (endSwipe.x < endSwipe.y && endSwipe.x > endSwipe.y * -1)
                {
                    outPut = "Helicopter";
                }
                else if (endSwipe.x < endSwipe.y && endSwipe.x < endSwipe.y * -1)
                {
                    outPut = "Backscratcher";
                }
                else if (endSwipe.x > endSwipe.y && endSwipe.x < endSwipe.y * -1)
                {
                    outPut = "Airborne";
                }

            }
            resetMousePos();
            return outPut;
        }
        return string.Empty;
    }

    private void resetMousePos()
    {
        mouseButtonPos[0] = new Vector3(0, 0, 0);
        mouseButtonPos[1] = new Vector3(0, 0, 0);
        mouseButtonPos[2] = new Vector3(0, 0, 0);
        mouseButtonPos[3] = new Vector3(0, 0, 0);      
    }

    /// <summary>
    /// Pushes the remaining bag count to the GUI every frame.
    /// </summary>
    private void setHealthBar(int lifes)
    {
        guiText.GetComponent<GUIComponents>().getLifes(lifes);
    }

    /// <summary>
    /// While touches are present, draws debug lines from the camera through the first point of each
    /// swipe that has started but not ended.
    /// </summary>
    private void debugPerFrame()
    {
        if (Input.touchCount > 0)
        {
            if (mouseButtonPos[0] != new Vector3(0, 0, 0) && mouseButtonPos[1] == new Vector3(0, 0, 0))
            {
                Debug.Log("Drawing Red Line!");
                Debug.DrawLine(camera3D.transform.position + mouseButtonPos[0], camera3D.transform.position + new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, mouseButtonPos[0].z), Color.red, 2, false);
                Debug.Log("Player Position: " + transform.position + ", Line Start Point: " + mouseButtonPos[0]);
            }

            if (mouseButtonPos[2] != new Vector3(0, 0, 0) && mouseButtonPos[3] == new Vector3(0, 0, 0))
            {
                Debug.Log("Drawing Blue Line!");
                Debug.DrawLine(camera3D.transform.position + mouseButtonPos[2], camera3D.transform.position + new Vector3(Input.GetTouch(1).position.x, Input.GetTouch(1).position.y, mouseButtonPos[2].z), Color.blue, 2, false);
            }
        }           
    }
}
