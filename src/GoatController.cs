/*
 * Drives a player-controlled goat. Public calls (Run, Walk, BecomeIdle, Attack, BreathFire, Jump,
 * Explode) set a GoatState field and start animations, FixedUpdate turns that state into rigidbody
 * velocity or forces, and coroutines move timed states forward, such as jumping-up to jumping-down
 * or exploding to exploding-down. Each frame, Update first looks for a pallet under the goat and
 * either lifts the goat or clamps its position to the play area. Hit scores a struck object by its
 * name, plays sounds and effects, counts special objects toward the mission counter in coinLabel,
 * and reports the score to GameController. Start must run before any animation call, because it
 * fills the clip-name list that PlayAnimation indexes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoatController : MonoBehaviour {
	/// <summary>
	/// Run and Walk won't take over from JumpingUp, JumpingDown, Attack, Exploding or
	/// ExplodingDown, and BecomeIdle won't leave Death or Dying.
	/// </summary>
	public enum GoatState {
		kGoatStateIdle,
		kGoatStateWalking,
		kGoatStateRunning,
		kGoatStateDeath,
		kGoatStateTurnLeft,
		kGoatStateTurnRight,
		kGoatStateAttack,
		kGoatStateAngry,
		kGoatStateJumpingUp,
		kGoatStateJumpingDown,
		kGoatStateExploding,
		kGoatStateExplodingDown,
		kGoatStateHowl,
		kGoatStateDying
	};
	
	public GameObject model;
	public GameObject shadow;
	public UILabel coinLabel;
	public GameObject fireBreath;
	/// <summary>
	/// ShowBloodEffect picks one of these at random with the int Random.Range, which excludes the
	/// upper bound, so every element can be chosen; the array must not be empty.
	/// </summary>
	public GameObject[] bloodEffects;
	/// <summary>
	/// Hit reads indices 0 through 7, so the array needs at least eight elements.
	/// </summary>
	public GameObject[] cityEffects;
	public GameObject fireworks;
	
	/// <summary>
	/// Only the first instance to run Awake is stored here; later instances leave it unchanged.
	/// </summary>
	private static GoatController sharedInstance;
	/// <summary>
	/// Clip names in the order the model's Animation component lists them. PlayAnimation indexes
	/// this list by position: 1 for idle, 2 for running, 8 for walking, 10 for attack and fire, 0
	/// on a jump's descent and 5 for explosion.
	/// </summary>
	private List<string> animations;
	private GoatState state;
	/// <summary>
	/// x is the turn rate in degrees per second, applied by Rotate with deltaTime; y is forward
	/// speed, scaled by 1.5 in FixedUpdate and returned by Speed.
	/// </summary>
	private Vector2 movingVec = Vector2.zero;
	/// <summary>
	/// Half the collider's world-space height, used as the length of IsGrounded's ray.
	/// </summary>
	private float distToGround;
	private float prevYPos;
	/// <summary>
	/// Bounds of the play area on x and z. They are assigned in Start and enforced by Update,
	/// except on frames when the goat stands on a pallet.
	/// </summary>
	private float xUpLimit;
	private float xDownLimit;
	private float zDownLimit;
	private float zUpLimit;
	private float yMin;
	private float yCheck;
	private float maxLimit = 298f;
	private int rayCastCount;
	private int coinCount;
	/// <summary>
	/// Number of special objects found in mission mode; IncreaseAchievementCount caps it at the
	/// mission count.
	/// </summary>
	private int achCount;
	/// <summary>
	/// Counts hits on people and knights. Hit plays a sound when the count is exactly 20 or 60.
	/// </summary>
	private int totalKillings;
	
	/// <summary>
	/// Set by CreateRagdoll. It blocks Attack, BreathFire, Hit and animation changes, and switches
	/// FixedUpdate to its quadrant-based steering.
	/// </summary>
	[HideInInspector] public bool hasDied;
	/// <summary>
	/// Recomputed every frame from IsOnPallet; while true, FixedUpdate zeroes the velocity so
	/// physics does not fight the lift done in Update.
	/// </summary>
	[HideInInspector] public bool isElevating;
	private bool lastRaycastValue;
	/// <summary>
	/// While set, Run, Walk and BecomeIdle change state but keep the attack clip playing; GetToIdle
	/// clears it once the clip has finished.
	/// </summary>
	private bool isAttackingAnim;
	/// <summary>
	/// True whenever the downward ray hits a pallet, including at or above the 5.5 height where
	/// lifting stops.
	/// </summary>
	private bool onPallet;
	/// <summary>
	/// Keeps the fireworks to a single showing, even though EndMissions can be reached more than
	/// once.
	/// </summary>
	private bool isFireworksPlayed;
	/// <summary>
	/// Stops a second BreathFire from starting until ToggleBreathFire has finished.
	/// </summary>
	private bool isBreathingFire;
	private CapsuleCollider capsuleCollider;
	
	/// <summary>
	/// Runs before Start. It hides the shadow and resets the counters before any other script reads
	/// them.
	/// </summary>
	void Awake() {
		// initialize shared instance
		if (sharedInstance == null) {
			sharedInstance = this;
		}
		
		if (shadow) {
			shadow.SetActive(false);
		}
		
		coinCount = 0;
		isFireworksPlayed = false;
	}
	
	// Use this for initialization
	void Start () {
		prevYPos = transform.position.y;
		// The list must exist before GetAllAnimations fills it a few lines below, and every
		// PlayAnimation call depends on it.
		animations = new List<string>();
		state = GoatState.kGoatStateIdle;
		// IsGrounded casts this far from one unit above the pivot. For example, 1.5 reaches 0.5
		// below the pivot.
		distToGround = collider.bounds.extents.y;
		capsuleCollider = gameObject.GetComponent<CapsuleCollider>();
		
		xUpLimit = 496f;
		xDownLimit = 2.6f;
		zUpLimit = 491f;
		zDownLimit = 1.2f;
		yMin = 0.59f;
		yCheck = 0.55f;
		
		isAttackingAnim = false;
		GetAllAnimations();
		
		// Without a Controller the label keeps its scene state. In mission mode it starts as
		// "0/N", where N is the mission count.
		if (Controller.SharedController()) {
			if (!Controller.SharedController().isMissions) {
				coinLabel.gameObject.SetActive(false);
			} else {
				coinLabel.text = "0/" + Controller.SharedController().GetMissionCount();
			}
		}
		
		onPallet = false;
	}
	
	/// <summary>
	/// Landing on terrain ends a jump by setting Idle directly, with no animation change or sound
	/// stop. It ends an explosion fall by setting Death, then returns to idle two seconds later.
	/// </summary>
	void OnCollisionEnter(Collision other) {
		if (other.gameObject.CompareTag("TerrainTag")) {
			if (state == GoatState.kGoatStateJumpingDown) {
				state = GoatState.kGoatStateIdle;
			} else if (state == GoatState.kGoatStateExplodingDown) {
				state = GoatState.kGoatStateDeath;
				StartCoroutine(GetBackExplodeNormal(2f));
			}
		}
	}
	
	/// <summary>
	/// Fires one second after Explode starts, while the goat is still airborne, with a 20-unit
	/// radius around the collider's centre.
	/// </summary>
	IEnumerator StartExplosion() {
		yield return new WaitForSeconds(1f);
		ExplosionDamage(this.collider.bounds.center, 20f);
	}
	
	/// <summary>
	/// Skips the goat itself and terrain. Only colliders carrying ObjectScript or HumanScript get
	/// AddExplosionForce, with the goat's position as the argument rather than the sphere centre.
	/// </summary>
	void ExplosionDamage(Vector3 center, float radius) {
	    Collider[] hitColliders = Physics.OverlapSphere(center, radius);
	    for (int i = 0; i < hitColliders.Length; i++) {
	    	if (hitColliders[i].gameObject != this.gameObject && hitColliders[i].tag != "TerrainTag") {
	    		if (hitColliders[i].gameObject.GetComponent<ObjectScript>() || hitColliders[i].gameObject.GetComponent<HumanScript>()) {
					hitColliders[i].SendMessage("AddExplosionForce", transform.position, SendMessageOptions.DontRequireReceiver);
				}
	    	}
	    }
	}
	
	// Update is called once per frame
	void Update () {
		// IsOnPallet has side effects: it sets onPallet and calls Elevate or StopElevate on the
		// pallet it finds.
		isElevating = IsOnPallet();

		if (isElevating) {
			// The goat rises 0.1 units per frame, which is 6 units a second at 60 fps.
			transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z); 
		} else {
			// Reached only when the ray found a pallet at height 5.5 or more. The height is capped
			// at 5.5 and the area clamp is skipped for this frame. Example: y 5.55 becomes 5.5.
			if (onPallet && !isElevating) {
				if (transform.position.y > 5.5f) {
					transform.position = new Vector3(transform.position.x, 5.5f, transform.position.z);
				}
				return;
			}

			// Keeps x within 2.6 to 496; for example, x 500 becomes 496 and x 1 becomes 2.6.
			if (transform.position.x > xUpLimit) {
				transform.position = new Vector3(xUpLimit, transform.position.y, transform.position.z);
			} else if (transform.position.x < xDownLimit) {
				transform.position = new Vector3(xDownLimit, transform.position.y, transform.position.z);
			}
			
			// Keeps z within 1.2 to 491 in the same way.
			if (transform.position.z > zUpLimit) {
				transform.position = new Vector3(transform.position.x, transform.position.y, zUpLimit);
			} else if (transform.position.z < zDownLimit) {
				transform.position = new Vector3(transform.position.x, transform.position.y, zDownLimit);
			}
		}
	}
	
	// Physics Time
	void FixedUpdate() {
		// While a pallet lifts the goat, Update moves the transform directly, so any leftover
		// velocity is cleared first.
		if (isElevating) {
			rigidbody.velocity = Vector3.zero;
			return;
		}
		
		Rigidbody rb = rigidbody;
		Transform tr = transform;
		float explodePower = 100000f;
		
		if (state == GoatState.kGoatStateWalking || state == GoatState.kGoatStateRunning || state == GoatState.kGoatStateAttack) {
			Vector3 forward = transform.TransformDirection(Vector3.forward);
				
			// After death, forward.z is replaced based on the input quadrant: a turn within ±30
			// gives 0, opposite signs of x and y give 1, and equal signs give -1. The sign is then
			// flipped when forward points toward negative x. Example: movingVec (40, 5) with
			// forward.x -0.6 gives -1, which flips to 1. forward is not renormalised afterwards.
			if (hasDied) {
				if (movingVec.x < 30f && movingVec.x > -30f) {
					forward.z = 0f;
				} else if ((movingVec.x < 0f && movingVec.y > 0f) || (movingVec.x > 0f && movingVec.y < 0f)) {
					forward.z = 1f;
				} else if ((movingVec.x < 0f && movingVec.y < 0f) || (movingVec.x > 0f && movingVec.y > 0f)) {
					forward.z = -1f;
				}
					
				if (forward.z != 0f && forward.x < 0f) {
					forward.z *= -1f;
				}
			}
				
			// Example: movingVec (90, 4) turns the goat 90 degrees per second and sets its speed
			// to 4 × 1.5 = 6 along forward.
			tr.Rotate (0f, movingVec.x * Time.deltaTime, 0f);
			rb.velocity = forward * movingVec.y * 1.5f;
				
			// When the ground ray misses and the goat is alive, vertical velocity is forced to -20
			// to pull it back down. IsGrounded also resizes the collider for sand or water, and
			// that happens only in these movement states.
			if (!IsGrounded() && !hasDied) {
				rb.velocity = new Vector3(rb.velocity.x, -20f, rb.velocity.z);
			}
			
		} else if (state == GoatState.kGoatStateExploding) {
			// Pushes the goat from its own position on every physics step for as long as the state
			// lasts, which is 1.5 seconds after Explode.
			rb.AddExplosionForce(explodePower, tr.position, 10f);
		} else if (state == GoatState.kGoatStateJumpingUp) {
			// Inside FixedUpdate, Time.deltaTime equals the fixed step, so a 0.02 step gives 700
			// per step.
			rb.AddForce(Vector3.up * Time.deltaTime * 35000);
		}
			
		// Both falling states get the same downward push, 50000 × deltaTime, which is 1000 per
		// step at 0.02.
		if (state == GoatState.kGoatStateJumpingDown && state != GoatState.kGoatStateExploding && state != GoatState.kGoatStateExplodingDown) {
			rb.AddForce(Vector3.down * Time.deltaTime * 50000);
		} else if (state == GoatState.kGoatStateExplodingDown) {
			rb.AddForce(Vector3.down * Time.deltaTime * 50000);
		} else if (state == GoatState.kGoatStateAttack) {
			// Attack is also a movement state above, so its velocity is first set and then cleared
			// here, keeping the goat in place.
			rb.velocity = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Returns null until some instance has run Awake.
	/// </summary>
	public static GoatController SharedController() {
		return sharedInstance;
	}
	
	public GoatState State {
		get {
			return state;
		}
	}
	
	public float Speed {
		get {
			// This is the last y passed to Run or Walk; it is not reset by BecomeIdle.
			return movingVec.y;
		}
	}
	
	IEnumerator BecomeIdleAgain(float delay) {
		yield return new WaitForSeconds(delay);
		BecomeIdle();
	}
	
	/// <summary>
	/// Plays the attack clip without changing state. isAttackingAnim stops movement calls from
	/// replacing the clip, and GetToIdle restores the clip for the current state once the clip's
	/// length has passed.
	/// </summary>
	public void Attack() {
		if (!hasDied) { 
			if (state == GoatState.kGoatStateIdle || state == GoatState.kGoatStateRunning || state == GoatState.kGoatStateWalking) {
				float delay = PlayAnimation(10);
				isAttackingAnim = true;
				StartCoroutine(GetToIdle(delay));
			}
		}
	}
	
	/// <summary>
	/// Shows the fire and starts two coroutines with the same clip length. ToggleBreathFire hides
	/// the fire, clears the guard and calls BecomeIdle; GetToIdle restores the animation.
	/// isAttackingAnim is not set here.
	/// </summary>
	public void BreathFire() {
		if (!hasDied) {

			if (isBreathingFire) {
				return;
			}
			
			isBreathingFire = true;
			
			SoundManager.SharedController().PlayBreathFireSound();
			fireBreath.SetActive(true);
			float delay = PlayAnimation(10);	
			
			StartCoroutine(ToggleBreathFire(delay));
			StartCoroutine(GetToIdle(delay));
		}
	}
	
	IEnumerator ToggleBreathFire(float delay) {
		yield return new WaitForSeconds(delay);
		
		isBreathingFire = false;
		fireBreath.SetActive(false);
		BecomeIdle();
	}
	
	/// <summary>
	/// The clip is chosen from the state at the moment the delay ends, not the state when the
	/// attack began. If the goat has died by then, isAttackingAnim stays set.
	/// </summary>
	IEnumerator GetToIdle(float delay) {
		yield return new WaitForSeconds(delay);
		
		if (!hasDied) {
		
			if (state == GoatState.kGoatStateIdle) {
				PlayAnimation(1);
			} else if (state == GoatState.kGoatStateRunning) {
				PlayAnimation(2);
			} else if (state == GoatState.kGoatStateWalking) {
				PlayAnimation(8);
			}
			
			isAttackingAnim = false;
		}
	}
	
	public void Run(Vector2 moveVelocity) {
		// The velocity is stored on every call, so steering follows input even when no state
		// change happens below.
		movingVec = moveVelocity;
		
		if (state != GoatState.kGoatStateRunning &&
			state != GoatState.kGoatStateJumpingUp &&
			state != GoatState.kGoatStateJumpingDown &&
			state != GoatState.kGoatStateAttack &&
			state != GoatState.kGoatStateExploding &&
			state != GoatState.kGoatStateExplodingDown) {
			
			// The move sound and the running clip start only on entering Running, for example from
			// Walking or Idle, not on repeated calls.
			state = GoatState.kGoatStateRunning;
			SoundManager.SharedController().PlayGoatMove();
			
			if (!hasDied && !isAttackingAnim) {
				PlayAnimation(2);
			}
		}
	}
	
	public void Walk(Vector2 moveVelocity) {
		// Same as Run, but enters Walking and plays clip 8.
		movingVec = moveVelocity;
		
		if (state != GoatState.kGoatStateWalking &&
			state != GoatState.kGoatStateJumpingUp &&
			state != GoatState.kGoatStateJumpingDown &&
			state != GoatState.kGoatStateAttack &&
			state != GoatState.kGoatStateExploding &&
			state != GoatState.kGoatStateExplodingDown) {
			
			state = GoatState.kGoatStateWalking;
			SoundManager.SharedController().PlayGoatMove();
			
			if (!hasDied && !isAttackingAnim) {
				PlayAnimation(8);
			}
		}
	}
	
	/// <summary>
	/// The move sound stops only on an actual change to Idle. Calls made while already idle, dying
	/// or dead do nothing.
	/// </summary>
	public void BecomeIdle() {
		if (state != GoatState.kGoatStateIdle && state != GoatState.kGoatStateDying
			&& state != GoatState.kGoatStateDeath) {
			
			state = GoatState.kGoatStateIdle;
			SoundManager.SharedController().StopGoatMove();
			
			if (!hasDied && !isAttackingAnim) {
				PlayAnimation(1);
			}
		}
	}
	
	/// <summary>
	/// The item is chosen by substring match on the object name, and the first branch that matches
	/// wins. Order therefore matters: "Barrel" and "Road_Barrier" must come before "Bar",
	/// "StreetlightCopter" before "Streetlight", "Cart" before "Car", and "woman" before "Man"/"man".
	/// A name that matches nothing scores 0 with an empty item.
	/// </summary>
	public void Hit(GameObject obj) {
		// Hits count for nothing while exploding, falling from an explosion, dying or dead.
		if (state == GoatState.kGoatStateExploding || state == GoatState.kGoatStateExplodingDown
			|| state == GoatState.kGoatStateDeath || state == GoatState.kGoatStateDying || hasDied) {
			return;
		}
		
		string name = obj.name;
		int score = 0;
		string item = string.Empty;
		GameObject effect = null;

		// Without a Controller both values stay 0, so none of the mission checks below can match.
		int mission = 0;
		int env = 0;
		if (Controller.SharedController()) {
			mission = Controller.SharedController().missionNumber;
			env = Controller.SharedController().envNumber;
		}
		
		// "Barrel6" also plays a water sound and, in mission 2 on env 1 or 3, counts as a special
		// object.
		if (name.Contains("Barrel")) {	
			score = 1;
			
			// Easter Egg
			if (name.Contains("Barrel6")) {
				SoundManager.SharedController().PlayWaterSound();
				if (mission == 2) {
					if ((env == 1) || (env == 3)) {
						// Moving the object to layer 15 marks it as counted, so hitting it again
						// adds nothing more.
						if (obj.layer != 15) {
							obj.layer = 15;
							IncreaseAchievementCount();
						}
					}
				}
			}
			
			item = "Barrel";
			
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Bench")) {
			score = 1;
			item = "Bench";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Hammock")) {
			score = 1;
			item = "Hammock";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Crate")) {
			score = 1;
			item = "Crate";
			SoundManager.SharedController().PlayCrateSound();
		} else if (name.Contains("Pack")) {
			score = 1;
			item = "Pack";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Gas_Tank2")) {
			score = 5;
			item = "Gas Tank";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Ladder")) {
			score = 2;
			item = "Ladder";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Chair") || name.Contains("chair")) {
			score = 2;
			item = "Chair";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Stool") || name.Contains("stool")) {
			score = 2;
			item = "Stool";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Sofa") || name.Contains("sofa")) {
			score = 2;
			item = "Sofa";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Road_Barrier")) {
			score = 5;
			item = "Road Barrier";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Bar") || name.Contains("bar")) {
			score = 5;
			item = "Bar";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Bed") || name.Contains("bed")) {
			score = 5;
			item = "Bed";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Screen") || name.Contains("screen")) {
			score = 5;
			item = "Screen";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Shelf") || name.Contains("shelf")) {
			score = 5;
			item = "Shelf";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Sink") || name.Contains("sink")) {
			score = 5;
			item = "Sink";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("NightStand")) {
			score = 5;
			item = "Night Stand";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Plant")) {
			score = 5;
			item = "Plant";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("FlowerPot")) {
			score = 5;
			item = "Flower Pot";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Lamp")) {
			score = 2;
			item = "Lamp";
			SoundManager.SharedController().PlayMetalSound();
			SoundManager.SharedController().PlayBoltClip();
			// Lamps use effect 4; the effect is turned on after the branch chain and hidden four
			// seconds later.
			effect = cityEffects[4];
			
			// Easter Egg
			if (mission == 2) {
				if ((env == 2) || (env == 4)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
		} else if (name.Contains("Rope")) {
			score = 2;
			item = "Rope";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Table")) {
			score = 2;
			item = "Table";
			SoundManager.SharedController().PlayTableSound();
		} else if (name.Contains("Wheel")) {
			score = 2;
			item = "Wheel";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Lumber")) {
			score = 4;
			item = "Lumber";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Pumpkin")) {
			score = 2;
			item = "Pumpkin";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Watermelon")) {
			score = 2;
			item = "Watermelon";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Watertank")) {
			score = 2;
			item = "Water Tank";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Well")) {
			score = 5;
			item = "Well";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Rock")) {
			score = 2;
			item = "Rock";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Trough")) {
			score = 4;
			item = "Trough";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Straw")) {
			score = 4;
			item = "Straw";
			if (name.Contains("Straw2")) {
				// Only names containing "Straw2" show effect 6; other straw objects score without
				// an effect.
				effect = cityEffects[6];
			}
			SoundManager.SharedController().PlayWoodSound();

			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Pallet")) {
			score = 1;
			item = "Pallet";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Box")) {
			score = 1;
			item = "Box";
			// "Box2" plays the arrow-rain sound with effect 3. "Box1" uses effect 7 and counts in
			// mission 6 on any env from 1 to 4.
			if (name.Contains("Box2")) {
				SoundManager.SharedController().PlayArrowRainSound();
				effect = cityEffects[3];
				
				// Easter Egg
				if (mission == 1) {
					if ((env == 2) || (env == 4)) {
						if (obj.layer != 15) {
							obj.layer = 15;
							IncreaseAchievementCount();
						}
					}
				}
			} else if (name.Contains("Box1")) {
				effect = cityEffects[7];
				
				// Easter Egg
				if (mission == 6) {
					if ((env == 1) || (env == 3)) {
						if (obj.layer != 15) {
							obj.layer = 15;
							IncreaseAchievementCount();
						}
					}
				}
				
				if (mission == 6) {
					if ((env == 2) || (env == 4)) {
						if (obj.layer != 15) {
							obj.layer = 15;
							IncreaseAchievementCount();
						}
					}
				}
				
				SoundManager.SharedController().PlayWoodSound();
			} else {
				SoundManager.SharedController().PlayWoodSound();
			}
		} else if (name.Contains("Pipe")) {
			score = 5;
			item = "Pipe";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Signboard")) {
			score = 3;
			item = "Signboard";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Boat")) {
			score = 3;
			item = "Boat";
			SoundManager.SharedController().PlayWoodSound();
			
			// Easter Egg
			if (mission == 3) {
				if (obj.layer != 15) {
					obj.layer = 15;
				}
			}
		} else if (name.Contains("Brazier")) {
			score = 3;
			item = "Brazier";
			SoundManager.SharedController().PlayBrazierSound();
		} else if (name.Contains("BusStop")) {
			score = 3;
			item = "Bus Stop";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Bucket")) {
			score = 2;
			item = "Bucket";
			SoundManager.SharedController().PlayBucketSound();
		} else if (name.Contains("StreetlightCopter")) {
			score = 3;
			item = "Streetlight";
			SoundManager.SharedController().PlayMetalSound();
	
			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Streetlight")) {
			score = 3;
			item = "Streetlight";
			SoundManager.SharedController().PlayMetalSound();
	
			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Tire")) {
			score = 1;
			item = "Tire";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Cabbage")) {
			score = 1;
			item = "Cabbage";
			SoundManager.SharedController().PlayWoodSound();

			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Carrot")) {
			score = 1;
			item = "Carrot";
			SoundManager.SharedController().PlayWoodSound();
		
			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Cliff")) {
			score = 2;
			item = "Cliff";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Shroom")) {
			// Scores 0 with an empty item but adds game time through GameController.IncreaseTime,
			// and shows effect 5.
			item = string.Empty;
			effect = cityEffects[5];
			SoundManager.SharedController().PlayShroomSound();
			
			GameController.SharedController().IncreaseTime();
			
			// Easter Egg
			if (mission == 1) {
				if ((env == 1) || (env == 3)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
		} else if (name.Contains("Tree")) {
			score = 10;
			item = "Tree";
			SoundManager.SharedController().PlayTreeSound();
			SoundManager.SharedController().PlayFallingLeavesClip();
			effect = cityEffects[0];
			
			// Easter Egg
			if (mission == 1) {
				if (obj.layer != 15) {
					obj.layer = 15;
				}
			}
		} else if (name.Contains("Umbrella") || name.Contains("Unmbrella")) {
			score = 3;
			item = "Umbrella";
			SoundManager.SharedController().PlayWoodSound();
	
			// Easter Egg
			if (mission == 2) {
				if (obj.layer != 15) {
					obj.layer = 15;
				}
			}
		} else if (name.Contains("Powrbox")) {
			score = 2;
			item = "Powerbox";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Gas_Banner")) {
			score = 15;
			item = "Gas Banner";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Grill")) {
			score = 2;
			item = "Grill";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Gas_bottle")) {
			score = 2;
			item = "Gas Bottle";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Fence") || name.Contains("fence")) {
			score = 2;
			item = "Fence";
			SoundManager.SharedController().PlayFenceSound();
			// Fences show effect 1, and walls further down show effect 2.
			effect = cityEffects[1];
		} else if (name.Contains("Hydrant")) {
			score = 2;
			item = "Hydrant";
			SoundManager.SharedController().PlayMetalSound();
	
			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Hydrant1")) {
			score = 2;
			item = "Hydrant";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Mailbox")) {
			score = 2;
			item = "Mailbox";
			SoundManager.SharedController().PlayMetalSound();
	
			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Metal_Fance")) {
			score = 5;
			item = "Metal Fence";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Cargo")) {
			score = 2;
			item = "Cargo";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Cart")) {
			score = 2;
			item = "Cart";
			SoundManager.SharedController().PlayCartSound();
		} else if (name.Contains("Fishnet")) {
			score = 2;
			item = "Fishnet";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("BeachNet")) {
			score = 2;
			item = "Beach Net";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Flowers")) {
			score = 2;
			item = "Flowers";
			SoundManager.SharedController().PlayFlowerSound();
		} else if (name.Contains("Food")) {
			score = 2;
			item = "Food";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Garbage")) {
			score = 2;
			item = "Garbage";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Car")) {
			score = 10;
			item = "Car";
			SoundManager.SharedController().PlayMetalSound();
			SoundManager.SharedController().PlayCarHitClip();
		
			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Train")) {
			score = 30;
			item = "Train";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Plane")) {
			score = 50;
			item = "Plane";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Huey") || name.Contains("Helicopter")) {
			score = 50;
			item = "Helicopter";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Container")) {
			score = 5;
			item = "Container";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("wall") || name.Contains("Wall")) {
			score = 2;
			item = "Wall";
			SoundManager.SharedController().PlayWallSound();
			effect = cityEffects[2];
		} else if (name.Contains("Billboard")) {
			score = 5;
			item = "Billboard";
			SoundManager.SharedController().PlayMetalSound();
		} else if (name.Contains("Angela") || name.Contains("Jadine")) {
			score = 15;
			item = "Woman";
			SoundManager.SharedController().PlayAudienceSound();
		} else if (name.Contains("hana") || name.Contains("mimi") || name.Contains("nana")) {
			score = 15;
			item = "Girl";
			ShowBloodEffect();
			
			if (mission != 5 && mission == 6) {
			}
			
			// The kill count feeds the 20 and 60 checks after the branch chain.
			totalKillings++;
			SoundManager.SharedController().PlayFemaleSound();
			
			// Easter Egg
			if (mission == 4) {
				if ((env == 1) || (env == 3)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
			
			if (mission == 4) {
				if ((env == 2) || (env == 4)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
		} else if (name.Contains("woman")) {
			score = 15;
			item = "woman";
			ShowBloodEffect();
			totalKillings++;
			SoundManager.SharedController().PlayFemaleSound();

			// Easter Egg
			if (mission == 4) {
				if ((env == 1) || (env == 3)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
			
			if (mission == 4) {
				if ((env == 2) || (env == 4)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
		} else if (name.Contains("Audience") || name.Contains("Man") || name.Contains("man")) {
			score = 15;
			item = "Man";
			SoundManager.SharedController().PlayAudienceSound();
			ShowBloodEffect();
			totalKillings++;
			
			// Easter Egg
			if (mission == 4) {
				if ((env == 1) || (env == 3)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
			
			if (mission == 4) {
				if ((env == 2) || (env == 4)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
		} else if (name.Contains("medieval")) {
			score = 15;
			item = "Knight";
			SoundManager.SharedController().PlayAudienceSound();
			ShowBloodEffect();
			totalKillings++;
			
			// Easter Egg
			if (mission == 5) {
				if ((env == 1) || (env == 3)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
			
			if (mission == 5) {
				if ((env == 2) || (env == 4)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
		} else if (name.Contains("Cow")) {
			score = 5;
			item = "Cow";
			SoundManager.SharedController().PlayAnimalSound();
		
			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Grizzly") || name.Contains("Bear")) {
			score = 5;
			item = "Bear";
			SoundManager.SharedController().PlayAnimalSound();
		} else if (name.Contains("Deer")) {
			score = 5;
			item = "Deer";
			ShowBloodEffect();
			SoundManager.SharedController().PlayAnimalSound();
		} else if (name.Contains("Chicken")) {
			// Chickens score 2 with no sound.
			score = 2;
			item = "Chicken";
		} else if (name.Contains("Horse")) {
			score = 5;
			item = "Horse";
			SoundManager.SharedController().PlayHorseSound();
			ShowBloodEffect();
			
			// Easter Egg
			if (mission == 3) {
				if ((env == 1) || (env == 3)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
			
			if (mission == 3) {
				if ((env == 2) || (env == 4)) {
					if (obj.layer != 15) {
						obj.layer = 15;
						IncreaseAchievementCount();
					}
				}
			}
		
			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Sheep")) {
			score = 5;
			item = "Sheep";
			SoundManager.SharedController().PlayAnimalSound();
		
			if (Controller.SharedController()) {
			}
		} else if (name.Contains("Corn")) {
			score = 1;
			item = "Corn";
			SoundManager.SharedController().PlayWoodSound();
		} else if (name.Contains("Pumpkin")) {
			score = 2;
			item = "Pumpkin";
			SoundManager.SharedController().PlayWoodSound();

			if (Controller.SharedController()) {
			}
		} else if (name.Contains("T-72")) {
			score = 20;
			item = "Tank";
			SoundManager.SharedController().PlayMetalSound();
		}
				
		// A second hit on the same effect within four seconds starts another timer, and the
		// earlier one hides it sooner. Example: hits at 0 s and 3 s hide the effect at 4 s.
		if (effect != null) {
			effect.SetActive(true);
			
			// The effect type is chosen by name. arrowRainBase and sacredGround pass Reset to
			// their first child; zombieGrab receives it itself.
			if (effect.name.Contains("arrowRainBase")) {
				effect.transform.GetChild(0).gameObject.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
			} else if (effect.name.Contains("sacredGround")) {
				effect.transform.GetChild(0).gameObject.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
			} else if (effect.name.Contains("zombieGrab")) {
				effect.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
			}
			
			StartCoroutine(HideEffect(4f, effect));
		}
		
		// This check runs on every scoring hit, not only on kills. While the count stays at 20,
		// hitting a crate plays the sound again.
		if (totalKillings == 20) {
			SoundManager.SharedController().PlayAnimals20Sound();
		} else if (totalKillings == 60) {
			SoundManager.SharedController().PlayAnimals60Sound();
		}
		
		// Runs for every hit that passed the first guard, including names that matched nothing,
		// which send 0 and an empty item.
		GameController.SharedController().UpdateScore(score, item);
	}
	
	void ShowBloodEffect() {
		// A new instance is created at the goat's position on every call; nothing here destroys
		// it.
		GameObject obj = Instantiate(bloodEffects[Random.Range(0, bloodEffects.Length)]) as GameObject;
		obj.transform.position = transform.position;
		obj.SetActive(true);
	}
	
	void IncreaseAchievementCount() {
		// Only Hit branches with a nonzero mission call this, and a nonzero mission is read only
		// when a Controller exists, so these unguarded calls have an instance.
		if (Controller.SharedController().isMissions) {
			achCount++;
			
			// The cap keeps the label from going past N; for example, with N = 3 a fourth find
			// still shows "3/3".
			if (achCount > Controller.SharedController().GetMissionCount()) {
				achCount = Controller.SharedController().GetMissionCount();
			}
			
			coinLabel.text = achCount + "/" + Controller.SharedController().GetMissionCount();
			
			// After the cap, each further special object calls EndMissions again;
			// isFireworksPlayed limits the fireworks to one showing.
			if (achCount == Controller.SharedController().GetMissionCount()) {
				GameController.SharedController().EndMissions(false);
				
				if (fireworks && !isFireworksPlayed && !fireworks.activeSelf) {
					isFireworksPlayed = true;
					fireworks.SetActive(true);
					StartCoroutine(HideEffect(4f, fireworks));
				}
			}
		}
	}
	
	IEnumerator HideEffect(float delay, GameObject effect) {
		yield return new WaitForSeconds(delay);
		effect.SetActive(false);
	}
	
	/// <summary>
	/// A jump can start from any state except jumping or Death, including Exploding. After 0.65 s
	/// it turns into a descent, and landing on terrain returns the goat to Idle.
	/// </summary>
	public void Jump() {
		if (state != GoatState.kGoatStateJumpingUp && state != GoatState.kGoatStateDeath && state != GoatState.kGoatStateJumpingDown) {
			state = GoatState.kGoatStateJumpingUp;
			float delay = 0.65f;
			StartCoroutine(JumpDown(delay));
		}
	}
	
	IEnumerator ChangeToNormalAnim(float delay) {
		yield return new WaitForSeconds(delay);
		
		if (state == GoatState.kGoatStateJumpingUp || state == GoatState.kGoatStateJumpingDown || state == GoatState.kGoatStateRunning) {
			PlayAnimation(2);
		} else {
			PlayAnimation(1);
		}
	}
	
	IEnumerator JumpDown(float delay) {
		yield return new WaitForSeconds(delay);
		
		// If something else changed the state during the delay, the descent is skipped.
		if (state == GoatState.kGoatStateJumpingUp) {
			state = GoatState.kGoatStateJumpingDown;
			PlayAnimation(0);
		}
	}
	
	/// <summary>
	/// Timeline: at 0 s the state is Exploding with clip 5 and the goat is pushed every physics
	/// step. At 1 s nearby objects get ExplosionDamage, and at 1.5 s it falls as ExplodingDown.
	/// Landing sets Death, and two seconds after that BecomeIdle runs.
	/// </summary>
	public void Explode() {		
		if (state != GoatState.kGoatStateDeath && state != GoatState.kGoatStateExploding && state != GoatState.kGoatStateExplodingDown) {
			state = GoatState.kGoatStateExploding;
			PlayAnimation(5);
			StartCoroutine(StartExplosion());
			StartCoroutine (ExplodeDown(1.5f));
		}
	}
	
	IEnumerator ExplodeDown(float delay) {
		yield return new WaitForSeconds(delay);
		
		// Only moves on if nothing else changed the state during the 1.5 s wait.
		if (state == GoatState.kGoatStateExploding) {
			state = GoatState.kGoatStateExplodingDown;
		}
	}
	
	void GetAllAnimations() {
		// Iterating the Animation component yields one AnimationState per clip; that order sets
		// the indices PlayAnimation uses.
		foreach (AnimationState animation in model.animation) {
			animations.Add(animation.name);
		}
	}
	
	/// <summary>
	/// Stops every clip, plays the clip at the given list position and returns its length in
	/// seconds, which callers use as coroutine delays. Index 10 requires at least 11 clips.
	/// </summary>
	public float PlayAnimation(int index) {
		model.animation.Stop();
		model.animation.Play(animations[index]);
		
		return model.animation.GetClip(animations[index]).length;
	}
	
	IEnumerator GetBackToNormal(float delay) {
		yield return new WaitForSeconds(delay);
		
		if (state != GoatState.kGoatStateExploding && state != GoatState.kGoatStateExplodingDown
			&& state != GoatState.kGoatStateDeath && state != GoatState.kGoatStateDying) {
			state = GoatState.kGoatStateIdle;
		
			if (GameController.SharedController().isUsingControls) {
				Run(Vector2.zero);
			} else {
				BecomeIdle();
			}
		}
	}
	
	IEnumerator GetBackExplodeNormal(float delay) {
		yield return new WaitForSeconds(delay);
		// BecomeIdle refuses Death, so the landing's Death goes back to the fall's state first.
		if (state == GoatState.kGoatStateDeath) {
			state = GoatState.kGoatStateExplodingDown;
		}
		BecomeIdle();
	}
	
	void MakeAnimationLoopable(bool loopable) {
		if (loopable) {
			model.animation.wrapMode = WrapMode.Loop;
		} else {
			model.animation.wrapMode = WrapMode.Once;
		}
	}
	
	/// <summary>
	/// Casts straight down from one unit above the pivot for distToGround, hitting every layer
	/// except 4 and 9.
	/// </summary>
	bool IsGrounded() {
		RaycastHit hit;
		LayerMask mask = ~(1<<9);
		LayerMask mask2 = ~(1<<4);
		Vector3 rayCastOrigin = new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z);
		
		if (Physics.Raycast(rayCastOrigin, -Vector3.up, out hit, distToGround, mask.value & mask2.value)) {
			// The ground's name sets the collider's centre height: Sand or Deck give 1.5, Water
			// gives 2.3, and any other ground leaves it unchanged.
			if (hit.transform.name.Contains("Sand") || hit.transform.name.Contains("Deck")) {
				SetOnSand();
			} else if (hit.transform.name.Contains("Water")) {
				SetOnWater();
			}
			
			return true;
		}
		
		return false;
	}
	
	void SetOnSand() {
		// The centre is written only when it differs, so repeated grounded checks on sand leave
		// the collider as it is.
		if (capsuleCollider.center.y != 1.5f) {
			capsuleCollider.center = new Vector3(capsuleCollider.center.x, 1.5f, capsuleCollider.center.z);
		}
	}
	
	void SetOnWater() {
		if (capsuleCollider.center.y != 2.3f) {
			capsuleCollider.center = new Vector3(capsuleCollider.center.x, 2.3f, capsuleCollider.center.z);
		}
	}
	
	/// <summary>
	/// Sets only the flag; state is unchanged, so movement continues with the death steering in
	/// FixedUpdate.
	/// </summary>
	public void CreateRagdoll() {
		hasDied = true;
	}
	
	IEnumerator DieComplete(float delay) {
		yield return new WaitForSeconds(delay);
		state = GoatState.kGoatStateDeath;
		hasDied = true;
	}
	
	bool IsGoingDown() {
		if (transform.position.y < prevYPos) {
			prevYPos = transform.position.y;
			return true;
		} else {
			prevYPos = transform.position.y;
			return false;
		}
	}
	
	/// <summary>
	/// Casts one unit down on layer 13 only, and needs a PalletScript on any object tagged
	/// PalletTag. Example: at y 5.45 the pallet is told to Elevate and Update lifts the goat to
	/// 5.55. Next frame StopElevate is called, onPallet stays true and Update clamps y to 5.5.
	/// </summary>
	bool IsOnPallet() {
		RaycastHit hit;
		int mask = 1<<13;
		
		if (Physics.Raycast (transform.position, Vector3.down, out hit, 1f, mask)) {
			if (hit.transform.tag == "PalletTag") {
				onPallet = true;
				
				if (transform.position.y < 5.5f) {
					hit.transform.gameObject.GetComponent<PalletScript>().Elevate();
					return true;
				} else {
					hit.transform.gameObject.GetComponent<PalletScript>().StopElevate();
					return false;
				}
			}
		}
		
		// Reached when the ray misses or hits an untagged object, so leaving the pallet lets
		// Update clamp to the play area again.
		onPallet = false;
		
		return false;
	}
}
