/*
 * Runs a mission tutorial as a chain of steps: most show a popup, activate a goal through
 * GoalManager and subscribe to a goal, select, damage, death or zombify event whose handler tears
 * the popup down and starts the next step. Start loops the intro vignette until zombie selection
 * stops it, and StartGame spawns the RTS player and opens the HUD. After the move, victim,
 * selection, camera rotate, double-click, door and camera pan steps, the phone and fridge goals
 * run side by side. Once both complete, a countdown shows; StartPoliceAttack spawns police, and
 * the police car's explosion ends the mission.
 */
using UnityEngine;
using System;
using System.Collections;

public class TutorialManager : MonoBehaviour {
	
	public GameObject		cancelIntro;
	
	public GameObject		geekPatientZero;
	public ScriptedSequence	geekPatientZeroSequence;
	public GameObject		doctorVictimBloodPuddle;
	public GameObject		doctorVictimBloodSpurt;
	public GameObject		doctorAnimation;
	


	[Space(20)]
	public GameObject		tutorialPopup01;
	public GameObject		tutorialPopup01_roofTrigger;
	public GameObject		introCamera;
	public Camera			hudCamera;
	public UICamera			mission01UICamera;
	
	public GameObject		selectZombieTutorialPopup;
	
	[Space(20)]
	public GameObject		moveZombieTutorialPopup;
	public GameObject		moveZombieTutorialTrigger;
	
	[Space(20)]
	public GameObject		tutorialPopup04;
	public BaseGoal			tutorialPopup04_victimGoal;
	public Meatsack			tutorialPopup04_victimMeatsack;

	[Space(20)]
	public GameObject		newZombieTutorial;
	public Meatsack			newZombieTutorial_bathroomBoyMeatsack;
	public GameObject		newZombieTutorial_bathroomBoyCustomAudio;
	
	[Space(20)]
	public GameObject		doorTutorial_breakDoor;
	public BaseCharacter	doorTutorial_doorTarget;
	public GameObject		doorTutorial_doorMarker;
	public BaseGoal			doorTutorial_doorGoal;
	
	[Space(20)]
	public GameObject		cameraRotateTutorial;
	public BaseGoal			cameraRotateTutorial_goal;
	
	public GameObject		doubleClickIconTutorial;
	public BaseGoal			doubleClickIconTutorial_goal;


	public GameObject		cameraPanTutorial;
	public BaseGoal			cameraPanTutorial_goal;
	public BaseCharacter	cameraPanTutorial_target01;
	public BaseCharacter	cameraPanTutorial_target02;
	
	[Space(20)]
	public BaseGoal			destroyPhoneGoal;
	public ParticleSystem	phoneGoalMarker;
	
	[Space(20)]
	public ParticleSystem	briansGoalMarker;
	public BaseGoal			briansGoal;
	public BaseCharacter	briansFridge;
	
	[Space(20)]
	public GameObject		countdownText;
	public GameObject		countdownTimer;
	public AudioClip		callTheCops;
	
	[Space(20)]
	public GameObject 		policeCar;
	public GameObject 		PoliceCar_NewAnim;
	public Explosive		policeCarExplosive;
	public GameObject[]		police_prefabs;


	/// <summary>
	/// Set when the step-four victim zombifies; the selection check and NewZombieTutorial_Finish
	/// dereference it, so neither may run before OnZombify_victim.
	/// </summary>
	private BaseCharacter copyGirlZombie;

	private PL.Prolog mLogger;

	/// <summary>
	/// Set in Awake; NetworkManager.Start skips its own player spawn whenever this is non-null.
	/// </summary>
	static TutorialManager instance;

	/// <summary>
	/// Cached in StartGame from PlayerManager; later steps use _player and _rtsControls without
	/// null checks, so StartGame must run first and find a PlayerManager.
	/// </summary>
	private GameObject _player = null;
	private RtsControls _rtsControls;

	void Awake() {
		
		instance = this;
		
		mLogger = PL.Prolog.AttachLogger( gameObject );
		

		// One null among the listed links throws UnassignedReferenceException; instance and the
		// logger are already set by then, so Instance still points at this component.
		if(cancelIntro == null || 
		   geekPatientZero == null ||  geekPatientZeroSequence == null || doctorVictimBloodPuddle == null ||  doctorVictimBloodSpurt == null || doctorAnimation == null || 
		   tutorialPopup01 == null ||  tutorialPopup01_roofTrigger == null || introCamera == null ||  hudCamera == null || mission01UICamera == null || 
			
		   selectZombieTutorialPopup == null || moveZombieTutorialPopup == null ||
		   tutorialPopup04 == null ||  tutorialPopup04_victimGoal == null || tutorialPopup04_victimMeatsack ==null ||

		   newZombieTutorial == null ||  newZombieTutorial_bathroomBoyMeatsack == null || newZombieTutorial_bathroomBoyCustomAudio == null ||

		   doorTutorial_breakDoor == null ||  doorTutorial_doorMarker == null || doorTutorial_doorTarget == null || doorTutorial_doorGoal == null ||

		   cameraRotateTutorial == null ||  cameraRotateTutorial_goal == null ||
			doubleClickIconTutorial == null ||  doubleClickIconTutorial_goal == null ||

		   cameraPanTutorial == null ||  cameraPanTutorial_goal == null ||
		   cameraPanTutorial_target01 == null ||  cameraPanTutorial_target02 == null ||

		   destroyPhoneGoal == null ||

		   countdownText == null ||  countdownTimer == null || callTheCops == null ||
			
		   briansGoalMarker == null ||  phoneGoalMarker == null ||
		   briansGoal == null ||  briansFridge == null ||
		   PoliceCar_NewAnim == null ||
		   policeCar == null ||  
		   
		   police_prefabs == null
		   ) {
			
			throw new UnityEngine.UnassignedReferenceException( "Missing a link that is needed for the Tutorial to work - check the public variables in the TutorialManager script." );
		}		
	}
	
	
	public static TutorialManager Instance {
		get {
			return instance;
		}
	}
	
	
	// Use this for initialization
	void Start () {
		
		// Started by name because SelectZombieTutorial_Finish stops it with StopCoroutine(string),
		// which only stops coroutines started by that same name.
		StartCoroutine( "DoIntroVignette" );
	}


	IEnumerator DoIntroVignette() {

		SequenceBehavior geekPatientZeroBehavior = geekPatientZero.GetComponent<SequenceBehavior>();
		if ( geekPatientZeroBehavior != null ) {
			geekPatientZeroBehavior.enabled = true;
		}
		
		// Enlarges and offsets the collider for the intro; SelectZombieTutorial_Finish sets it
		// back to radius 0.3 and centre (0, 0.8, 0.1).
		CapsuleCollider capsule = geekPatientZero.GetComponent<CapsuleCollider>();
		if ( capsule != null ) {
			capsule.radius = 1;
			capsule.center = new Vector3( 0.25f, 0.8f, 0.75f );
		}
		
		// Pre-simulates the puddle and its child systems by five seconds so it is already spread
		// when the scene opens.
		doctorVictimBloodPuddle.particleSystem.Simulate( 5, true );
		
		// Never exits by itself: one spurt every 0.5 to 0.9 seconds until StopCoroutine ends it.
		while ( true ) {
			doctorVictimBloodSpurt.particleSystem.Play( true );
			yield return new WaitForSeconds( UnityEngine.Random.Range( 0.5f, 0.9f ) );
		}
	}
	
	
	public void CancelIntro() {

		// Seeks the intro camera clip to 27.66 s rather than stopping it, so the clip plays out
		// from that point.
		introCamera.animation[ "camera_intro_mission01_unity" ].time = 27.66f;
	}
	
	
	public void TutorialPopup01() {
		
		Destroy( cancelIntro );
		
		tutorialPopup01.SetActive(true);
		
		if ( SoundManager.Instance != null ) {
			SoundManager.Instance.PlayGoalComplete();
		}
	}
	
	
	public void StartGame() {

		// The player spawn happens here because NetworkManager.Start skipped it while this manager
		// existed.
		NetworkManager.Instance.SendSpawnRequest();
		Debug.Log("TutorialManager: StartGame: Spawn request sent to NetworkManager for RTS player");

		if (PlayerManager.Instance != null)
		{
			// Camera input stays off until CameraRotateTutorial turns it back on.
			PlayerManager.Instance.EnableCameraControls( false );

			_player = PlayerManager.Instance.GetPlayerObject ();
			_rtsControls = PlayerManager.Instance.GetRtsControls ();

		}
		else
		{
			mLogger.Error( "TutorialManager: StartGame: Could not find PlayerManager instance!" );
		}


		
		tutorialPopup01_roofTrigger.SetActive(true);
		
		tutorialPopup01.animation.Play( "OutBottom" );
		// The one-second delay lets the exit animation finish before removal; each popup below
		// closes with the same play-then-Destroy pattern.
		Destroy( tutorialPopup01, 1 );
		
		Destroy( introCamera.GetComponentInChildren<AudioListener>() );
		Destroy( introCamera );
		
		// Turn on the HUD.
		
		if ( hudCamera != null ) {
			hudCamera.enabled = true;
			
			UICamera uiCamera = hudCamera.gameObject.GetComponent<UICamera>();
			if ( uiCamera != null ) {
				uiCamera.enabled = true;
			} else {
				mLogger.Error( "No UICamera component to enable! Eek!" );
			}
		}
		
		selectZombieTutorialPopup.SetActive(true);






		// Now the remainder of the start code that triggers the various goals in the scene.



		cameraPanTutorial_goal.gameObject.SetActive( true );
		
		// These goal objects are only activated here; each goal is registered with GoalManager
		// later, by its own step.
		cameraRotateTutorial_goal.gameObject.SetActive( true );
		doubleClickIconTutorial_goal.gameObject.SetActive( true );

	}






	public void SelectZombieTutorial_Finish() {

		selectZombieTutorialPopup.animation.Play( "OutRight" );
		Destroy( selectZombieTutorialPopup, 1 );
		
		SequenceBehavior geekPatientZeroBehavior = geekPatientZero.GetComponent<SequenceBehavior>();
		if ( geekPatientZeroBehavior != null ) {
			geekPatientZeroBehavior.enabled = false;
		}

		// The name must match the one passed to StartCoroutine in Start.
		StopCoroutine( "DoIntroVignette" );
		
		CapsuleCollider capsule = geekPatientZero.GetComponent<CapsuleCollider>();
		if ( capsule != null ) {
			capsule.radius = 0.3f;
			capsule.center = new Vector3( 0, 0.8f, 0.1f );
		}
		
		AudioSource geekMoan = geekPatientZero.GetComponentInChildren<AudioSource>();
		if ( geekMoan != null ) {
			geekMoan.Stop();
		}
		
		doctorAnimation.animation.Stop();


		MoveZombieTutorial();
	}
	
	
	public void MoveZombieTutorial() {

		moveZombieTutorialPopup.SetActive(true);
		moveZombieTutorialTrigger.SetActive(true);
		
		// The move trigger's goal is found as a component on the trigger object itself.
		GoalManager.Instance.ActivateGoal( moveZombieTutorialTrigger.GetComponent<BaseGoal>() );
	}
	
	
	public void MoveZombieTutorial_Finish() {

		moveZombieTutorialPopup.animation.Play( "OutLeft" );
		Destroy( moveZombieTutorialPopup, 1 );


		// move player for setup for the next goals
		StartCoroutine( UnDO.Util.ObjectSeekLocation( _player.transform, 23F, 87F, true, 0.02F, 2.0F, 0.01F ) );




		TutorialPopup04();
	}
	
	
	public void TutorialPopup04() {
		
		tutorialPopup04.SetActive(true);
		
		// The popup closes when the goal completes, but the chain advances when the victim
		// zombifies; these two events are handled independently.
		tutorialPopup04_victimGoal.GoalCompletedEvent += TutorialPopup04_Remove;
		tutorialPopup04_victimMeatsack.ZombifyHappened += OnZombify_victim;
		GoalManager.Instance.ActivateGoal( tutorialPopup04_victimGoal );

	}
	
	
	void OnZombify_victim( CombatAgent zombie ) {
		
		// Close popup quickly after completion.  Waiting for player input is kinda boring.
		
		copyGirlZombie = zombie.gameObject.GetComponent<BaseCharacter>();
		// Both zombies report selection changes to the same check, so the step finishes on
		// whichever selection completes the pair.
		copyGirlZombie.SelectEvent += NewZombieTutorial_CheckForFinishDueToSelection;
		
		geekPatientZero.GetComponent<BaseCharacter>().SelectEvent += NewZombieTutorial_CheckForFinishDueToSelection;

		TutorialPopup04_Finish();
	}

	public void TutorialPopup04_Remove( BaseGoal goal ) {
		
		tutorialPopup04.animation.Play( "OutTop" );
		Destroy( tutorialPopup04, 1 );
		
	}
	
	
	public void TutorialPopup04_Finish() {
		
		newZombieTutorial.SetActive(true);
		
	}
	
	
	public void NewZombieTutorial_CheckForFinishDueToSelection( BaseCharacter unit, bool selected ) {
		
		// Ignores its arguments and polls both zombies directly, so any selection event that
		// leaves both selected finishes the step.
		if ( copyGirlZombie.IsSelected() && geekPatientZero.GetComponent<BaseCharacter>().IsSelected() ) {
			NewZombieTutorial_Finish();
		}
	}
	
	
	public void NewZombieTutorial_Finish() {
		
		// Disabling button here to discourage clicking... window will also close a third of a second later with anim.
		newZombieTutorial.transform.Find( "ButtonContinue" ).GetComponent<BoxCollider>().enabled = false;
		
		// Unsubscribing both prevents a later selection from running this method again, which
		// would repeat the assignment and add the bathroom-boy handlers a second time.
		copyGirlZombie.SelectEvent -= NewZombieTutorial_CheckForFinishDueToSelection;
		geekPatientZero.GetComponent<BaseCharacter>().SelectEvent -= NewZombieTutorial_CheckForFinishDueToSelection;
		
		newZombieTutorial.animation.Play( "OutRight" );
		Destroy( newZombieTutorial, 1 );
		
		// Now send the boys after the bathroom boy!
		AssignUnitsToSequenceTrigger assignment = GetComponent<AssignUnitsToSequenceTrigger>();
		// The assignment component is optional on this object; without it the units are not sent.
		if ( assignment != null ) {
			assignment.DoAssignment();
		}

		AudioSource audioSource = newZombieTutorial_bathroomBoyCustomAudio.GetComponent<AudioSource>();
		SoundData soundData = newZombieTutorial_bathroomBoyCustomAudio.GetComponent<SoundData>();
		if (audioSource != null && soundData != null)
		{
			SoundManager.Instance.PlaySound( soundData, audioSource );
		}
		
		BaseCharacter bathroomBoy = newZombieTutorial_bathroomBoyMeatsack.gameObject.GetComponent<BaseCharacter>();
		if (bathroomBoy != null)
		{
			// Damage to the bathroom boy stops his custom audio.
			bathroomBoy.DamageEvent += StopAudio_bathroomBoy;
		}
		
		// His zombification opens the camera-rotate step.
		newZombieTutorial_bathroomBoyMeatsack.ZombifyHappened += OnZombify_bathroomBoy;
		
	}
	
	
	void StopAudio_bathroomBoy( BaseCharacter unit, UnDO.WeaponHit hit ) {
		

		AudioSource audioSource = newZombieTutorial_bathroomBoyCustomAudio.GetComponent<AudioSource>();
		if (audioSource != null)
		{
			audioSource.Stop();
		}
	}

	
	void OnZombify_bathroomBoy( CombatAgent zombie ) {
		
		CameraRotateTutorial();
		
	}


	void CameraRotateTutorial() {
		cameraRotateTutorial.SetActive(true);
		
		cameraRotateTutorial_goal.GoalCompletedEvent += CameraRotateTutorial_Finish;
		GoalManager.Instance.ActivateGoal( cameraRotateTutorial_goal );

		// during the tutorial, restrict the camera controls to a tight area that will include the doctor and bathroom boy so the player can only look at them. once they complete this step, remove the bounds and let the player go crazy with their camera.
		_rtsControls.SetCameraBoundsXZ( 37, 17, 96, 70 );
		// Re-enables the camera input that StartGame turned off.
		PlayerManager.Instance.EnableCameraControls( true );
	}

	void CameraRotateTutorial_Finish( BaseGoal goal ) { // Go straight to DoubleClickTutorial
		cameraRotateTutorial.animation.Play("OutBottomFast");
		Destroy( cameraRotateTutorial, 1 );
		
		
		DoubleClickIconTutorial();
		
	}
	
	
	void DoubleClickIconTutorial() {
		
		doubleClickIconTutorial.SetActive(true);

		// Flashing HUD buttons point at the icons; DoubleClickIconTutorial_Finish cancels the
		// flash.
		PlayerManager.Instance.GetRtsHUD().FlashButtons();


		// Everything is deselected first so the player has to reselect the whole group for this
		// step.
		PlayerManager.Instance.GetRtsControls().DeselectAll();
		doubleClickIconTutorial_goal.GoalCompletedEvent += DoubleClickIconTutorial_Finish;
		GoalManager.Instance.ActivateGoal( doubleClickIconTutorial_goal );
		
		// Every unit is also watched, so selecting all controlled zombies by any other means ends
		// the step through CancelDoubleClickTutorial.
		foreach ( BaseCharacter unit in PlayerManager.Instance.Units ) {
			
			unit.SelectEvent += CancelDoubleClickTutorial;
		}
	}


	void CancelDoubleClickTutorial( BaseCharacter incomingUnit, bool selected ) {
		
		if ( selected ) {
			
			bool memberNotSelected = false;

			// Passes only when no controlled zombie is unselected: with three zombies and two
			// selected, memberNotSelected becomes true and nothing happens.
			foreach ( BaseCharacter member in (PlayerManager.Instance as RtsPlayerManager).GetControlledZombies() ) {

				if ( member.IsSelected() == false ) {
					memberNotSelected = true;
				}
			}

			if ( memberNotSelected == false ) {
				// Passes a null goal; the finish method serves both the goal path and this
				// selection path.
				DoubleClickIconTutorial_Finish( null );
			}
		}
	}



	void DoubleClickIconTutorial_Finish( BaseGoal goal ) {
		
		foreach ( BaseCharacter unit in PlayerManager.Instance.Units ) {
			
			unit.SelectEvent -= CancelDoubleClickTutorial;
		}
		
		if ( doubleClickIconTutorial_goal != null ) { // in case this happens because of deselection
			// The handler is removed before SetCompleted so that, if completion raises
			// GoalCompletedEvent, this method is not entered a second time.
			doubleClickIconTutorial_goal.GoalCompletedEvent -= DoubleClickIconTutorial_Finish;
			doubleClickIconTutorial_goal.SetCompleted();
		}
		
		PlayerManager.Instance.GetRtsHUD().FlashButtonsCancel();

		doubleClickIconTutorial.animation.Play("OutBottomFast");
		Destroy( doubleClickIconTutorial, 1 );
		
		DoorTutorial();
		
	}



	void DoorTutorial() {

		// For more reliable camera panning performance, set player back to a more natural spot.
		StartCoroutine( UnDO.Util.ObjectSeekLocation( _player.transform, 22F, 83F, true, 0.02F, 2.0F, 0.01F ) );
		// Altitude is set together with the position reset so the pan step starts from a known
		// view.
		_rtsControls.TargetAltitude = 14F;

		GoalManager.Instance.ActivateGoal( doorTutorial_doorGoal );
		
		doorTutorial_breakDoor.SetActive(true);
		doorTutorial_doorTarget.enabled = true;
		doorTutorial_doorMarker.SetActive(true);
		
		// The door's death, not the goal's completion, advances to the camera-pan step.
		doorTutorial_doorTarget.DeathEvent += OnDoorDestroyed;
		
	}
	
	
	void OnDoorDestroyed( BaseCharacter door, UnDO.WeaponHit hit ) {

		doorTutorial_breakDoor.SetActive(false);
		doorTutorial_doorMarker.SetActive(false);
		// Hidden at once and destroyed a second later.
		Destroy( doorTutorial_breakDoor, 1 );
		
		CameraPanTutorial();
	}
	
	
	void CameraPanTutorial() {
		cameraPanTutorial.SetActive(true);
		
		GoalManager.Instance.ActivateGoal( cameraPanTutorial_goal );
		
		// Either the goal completing or damage to either target ends the step; C# picks the
		// matching CameraPanTutorial_Finish overload from each event's delegate signature.
		cameraPanTutorial_goal.GoalCompletedEvent  += CameraPanTutorial_Finish;
		cameraPanTutorial_target01.DamageEvent += CameraPanTutorial_Finish;
		cameraPanTutorial_target02.DamageEvent += CameraPanTutorial_Finish;

		// Replaces the rotate step's bounds (37, 17, 96, 70); these stay until
		// CameraPanTutorial_Finish restores the level's own bounds.
		_rtsControls.SetCameraBoundsXZ( 37, -10, 105, 70 );

		
	}
	
	
	void CameraPanTutorial_Finish( BaseCharacter baseChar, UnDO.WeaponHit hit ) {
		
		// Only the damaged target is unsubscribed here; the goal overload removes all three
		// handlers.
		baseChar.DamageEvent -= CameraPanTutorial_Finish;
		
		if ( cameraPanTutorial_goal.IsComplete() == false ) { // The camera view complete reinforces the push Ctrl aspect of this goal

			(cameraPanTutorial_goal as GoalMoveCameraToLocation).Complete();
		}
	}
	
	
	void CameraPanTutorial_Finish( BaseGoal goal ) {

		// With all three handlers removed, later damage to either target does nothing here.
		cameraPanTutorial_goal.GoalCompletedEvent  -= CameraPanTutorial_Finish;
		cameraPanTutorial_target01.DamageEvent -= CameraPanTutorial_Finish;
		cameraPanTutorial_target02.DamageEvent -= CameraPanTutorial_Finish;
		
		cameraPanTutorial.animation.Play("OutBottomFast");
		Destroy( cameraPanTutorial, 1 );


		_rtsControls.SetCameraBoundsFromLevelInfoObject();



		briansGoalMarker.gameObject.SetActive( true );


		// The fridge's death reveals the brains goal, running in parallel with the phone goal.
		briansFridge.DeathEvent += DoMeat;


		destroyPhoneGoal.GoalCompletedEvent += PhoneGoalFinished;
		phoneGoalMarker.gameObject.SetActive( true );

		// Handler and marker are in place immediately, but GoalManager lists the phone goal only 8
		// s later.
		StartCoroutine( DoPhoneGoalListing() );

	}


	IEnumerator DoPhoneGoalListing() {
		yield return new WaitForSeconds( 8F );
		GoalManager.Instance.ActivateGoal( destroyPhoneGoal );
	}


	
	// Destroy Fridge/energy TV Goal
	void DoMeat( BaseCharacter ch, UnDO.WeaponHit hit ) {
		
		briansGoalMarker.gameObject.SetActive( false );

		// The goal's first child is shown only once the fridge dies, and only then does its
		// completion get a handler.
		briansGoal.transform.GetChild( 0 ).gameObject.SetActive( true );
		
		briansFridge.DeathEvent -= DoMeat;
		
		briansGoal.GoalCompletedEvent += BriansGoalCompleted; // Brains complete goal
	}



	
	// Break cable Goal
	void PhoneGoalFinished( BaseGoal goal ) {
		
		destroyPhoneGoal.GoalCompletedEvent -= PhoneGoalFinished;
		
		phoneGoalMarker.gameObject.SetActive( false );
		
		CheckForPoliceCountdownStart();


		// The brains goal is activated only after the phone goal, and only if it is not already
		// complete.
		if ( briansGoal.IsComplete() == false ) {
			GoalManager.Instance.ActivateGoal( briansGoal );
		}
	}



	void BriansGoalCompleted( BaseGoal goal ) {

		briansGoalMarker.Stop();
		briansGoal.GoalCompletedEvent -= BriansGoalCompleted;
		CheckForPoliceCountdownStart();
	}



	void CheckForPoliceCountdownStart() {
		
		// Both completion handlers call this and each unsubscribes after one call, so whichever
		// finishes second finds both complete and starts the countdown.
		if ( destroyPhoneGoal.IsComplete() == true && briansGoal.IsComplete() == true ) {
			StartCoroutine( CountdownPopups() );
		}
	}



	IEnumerator CountdownPopups() {
		
		if ( SoundManager.Instance != null ) {
			SoundManager.Instance.PlayAudioClip( callTheCops, briansGoal.transform.position, true );
		}
		
		yield return new WaitForSeconds( 0.5F );
		
		countdownText.SetActive( true );
		
		// Timeline: audio at 0 s, text at 0.5 s, timer at 4.5 s, text exits at 5.5 s.
		yield return new WaitForSeconds( 4F );
		
		countdownTimer.SetActive( true );
		
		
		yield return new WaitForSeconds( 1 );
		
		countdownText.animation.Play( "OutLeft" );
	}
	
	
	public void StartPoliceAttack( GameObject timer ) {
		
		timer.animation.Play( "Mission01CounterExit" );
		// The timer passed in plays its exit clip and is destroyed two seconds later.
		Destroy( timer, 2 );
		
		StartCoroutine( DoPoliceAttack() );
	}
	
	
	IEnumerator DoPoliceAttack() {
		
		// Swap cop special effects
		PoliceCar_NewAnim.SetActive( true);

		// Goal activation and police spawns wait 5.584 s after the new car animation is enabled.
		yield return new WaitForSeconds( 5.584f );

		BaseGoal goal = policeCar.GetComponent<BaseGoal>();
		GoalManager.Instance.ActivateGoal( goal );
		// The car's explosion, not this goal's completion, ends the mission.
		policeCarExplosive.ExplosionHappened += EndMissionForCarExplosion;


		// All police face yaw 100; spawn offsets from the car in x and z are (+2.5, +2.5), (-2.5,
		// -2.5), (0, +2.5), and (0, -2.5) for a fourth.
		Quaternion rot = Quaternion.identity;
		rot.eulerAngles = new Vector3( 0, 100, 0 );

		// Offsets
		Vector3 pos1 = new Vector3( policeCar.transform.position.x + 2.5f, 
		                           policeCar.transform.position.y, 
		                           policeCar.transform.position.z + 2.5f);
		Vector3 pos2 = new Vector3( policeCar.transform.position.x - 2.5f, 
		                           policeCar.transform.position.y, 
		                           policeCar.transform.position.z - 2.5f);
		Vector3 pos3 = new Vector3( policeCar.transform.position.x, 
		                           policeCar.transform.position.y, 
		                           policeCar.transform.position.z + 2.5f);



		// Custom random segment.
		int pick1 = UnityEngine.Random.Range( 0, police_prefabs.Length );
		// Each pick is independent, so the same prefab can appear more than once; integer
		// Random.Range excludes its upper bound, keeping the index within 0..Length-1.
		int pick2 = UnityEngine.Random.Range( 0, police_prefabs.Length );
		int pick3 = UnityEngine.Random.Range( 0, police_prefabs.Length );

		GameObject policeInstance1 = Instantiate( police_prefabs[ pick1 ], pos1, rot ) as GameObject;
		GameObject policeInstance2 = Instantiate( police_prefabs[ pick2 ], pos2, rot ) as GameObject;
		GameObject policeInstance3 = Instantiate( police_prefabs[ pick3 ], pos3, rot ) as GameObject;

		BaseCharacter police1_unit = policeInstance1.GetComponent<BaseCharacter> ();
		
		BaseCharacter police2_unit = policeInstance2.GetComponent<BaseCharacter> ();
		
		BaseCharacter police3_unit = policeInstance3.GetComponent<BaseCharacter> ();
		
		// Assign new units to seek the player.
		SenseEnemies sensor = policeInstance1.GetComponent< SenseEnemies >();
		sensor.searchRange = 100;
		// The CombatAgent is looked up on the same object as the sensor.
		CombatAgent agent = sensor.GetComponent< CombatAgent >();
		agent.aggro = CombatAgent.AggroLevel.Chase;
		
		sensor = policeInstance2.GetComponent< SenseEnemies >();
		sensor.searchRange = 100;
		agent = sensor.GetComponent< CombatAgent >();
		agent.aggro = CombatAgent.AggroLevel.Chase;
		
		yield return new WaitForSeconds(1);

		System.Collections.Generic.List <BaseCharacter > controllableUnits = PlayerManager.Instance.CommandableUnits;
		// Checked one second after the first three spawn: with 6 commandable units a fourth cop
		// appears, with 5 or fewer none does.
		if ( controllableUnits.Count > 5) {
			Vector3 pos4 = new Vector3( policeCar.transform.position.x, 
			                           policeCar.transform.position.y, 
			                           policeCar.transform.position.z - 2.5f);

			int pick4 = UnityEngine.Random.Range( 0, police_prefabs.Length );
			GameObject policeInstance4 = Instantiate( police_prefabs[ pick4 ], pos4, rot ) as GameObject;
			BaseCharacter police4_unit = policeInstance4.GetComponent<BaseCharacter> ();
			
			sensor = police4_unit.GetComponent< SenseEnemies >();
			sensor.searchRange = 100;
			agent = sensor.GetComponent< CombatAgent >();
			agent.aggro = CombatAgent.AggroLevel.Chase;
		}

	}
	
	
	void EndMissionForCarExplosion() {
		
		StartCoroutine( ThisIsTheEnd() );
	}
	
	
	IEnumerator ThisIsTheEnd() {

		// Two seconds after the explosion, EndMission(true) is called if a PlayerManager exists.
		yield return new WaitForSeconds( 2F );

		if ( PlayerManager.Instance != null ) {
			PlayerManager.Instance.EndMission( true );
		}
	}

}
