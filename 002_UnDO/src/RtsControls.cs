/*
 * Provides the shared base for a real-time-strategy style control scheme: unit selection, move and
 * attack orders, an ability-targeting mode, zombie merges and camera limits. Each frame, Update
 * asks the subclass to read input through OnUpdateInputState, then runs box selection while the
 * state is Selecting. Subclasses also supply GetModifiers and the selection corners, and call
 * MainClick and ActionClick. mSelectedBodies is the one selection list, and SelectUnit and
 * DeselectUnit keep it in step with each unit's selected flag and pooled particle effect.
 * RequestSelect enters WaitForSelect, which routes the next clicks to mClickInterrupt until
 * CancelWaitForSelect restores Default.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public abstract class RtsControls : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake from the logger attached to this GameObject, so subclasses overriding
    /// Awake must call the base before logging.
    /// </summary>
    protected PL.Prolog mLogger;

    /// <summary>
    /// Raised by OnCameraPan and OnCameraRotate, which first stop any camera seek in progress.
    /// </summary>
    public event OnCameraPanEventHandler   CameraPanHappened;
    public event OnCameraRotateEventHandler CameraRotateHappened;
    public event OnCameraZoomEventHandler CameraZoomHappened;

    /// <summary>
    /// Screen-space corners of the drag box, set outside this class; GetSelectionBounds orders them
    /// into a rectangle, so either corner may be the larger.
    /// </summary>
    protected Vector2 mStartSelect;
    protected Vector2 mEndSelect;

    /// <summary>
    /// Holds the selectors registered by RequestSelect and decides what a click means while the
    /// state is WaitForSelect.
    /// </summary>
    private MainClickInterrupt mClickInterrupt = new MainClickInterrupt();

    // Held bodies.
    protected List<BaseCharacter> mSelectedBodies = new List<BaseCharacter>();
    /// <summary>
    /// Receives the move-command group and destination from ActionClick and draws its path gizmo in
    /// the editor.
    /// </summary>
    private NavGroup mNavGroup = new NavGroup();
    //for merging zombies
    private List<MergeGroup> mMergeGroups = new List<MergeGroup>();

    /// <summary>
    /// Ten numbered slots used by CreateGroup and SelectGroup; indices outside 0 to 9 are ignored.
    /// </summary>
    private SelectGroup[] mSelectionGroups = new SelectGroup[10];

    public GUISkin customSkin;

    /// <summary>
    /// Set by ClickUnit only when the click came from a unit icon (UnitIconClick modifier).
    /// </summary>
    protected BaseCharacter mLastSelectedHudUnit;

    public enum RtsState {
        Default,
        MouseDown,
        Selecting,
        Spawning,
        PostSpawn,
        WaitForSelect
    };

    /// <summary>
    /// Bit flags that combine, so Shift together with DoubleClick is 5; the code tests each with a
    /// bitwise AND rather than equality.
    /// </summary>
    [Flags]
    public enum ActionModifier {
        None = 0,
        Shift = 1,
        Control = 2,
        DoubleClick = 4,
        RangedAttack = 8,
        UnitIconClick = 16,
        AltClick = 32,
        AllowSelect = 64
    };

    // Properties 
    public RtsState State {
        get { return mState; }
    }

    /// <summary>
    /// True while CameraSeekCoroutine is moving the camera; clearing it from a pan or rotate ends
    /// that coroutine on its next loop check.
    /// </summary>
    protected bool mSeeking = false;
    protected RtsState mState = RtsState.Default;

    /// <summary>
    /// Defaults used by ConstrainCameraY and ConstrainCameraXZ until Start copies the limits from
    /// the level_info object.
    /// </summary>
    public float minAltitude = 5f;
    public float maxAltitude = 10f;

    public float maxX = 50f;
    public float minX = -50f;

    public float maxZ = 50f;
    public float minZ = -50f;

    public virtual float TargetAltitude {get;set;}
    public virtual float TargetRotation {get;set;}

    /// <summary>
    /// -1 sets every bit, so all layers are selectable unless the inspector narrows it; used by
    /// ClickUnit and by the box-selection overlap query.
    /// </summary>
    public LayerMask SelectableLayers = -1;


    public void OnCameraPan(Vector3 pan) {
        // Clearing the flag before raising the event lets a manual pan interrupt an automatic
        // camera seek.
        mSeeking = false;

        if (CameraPanHappened != null) {
            CameraPanHappened(pan);
        }
    }

    public void OnCameraRotate(float rotation) {
        mSeeking = false;

        if (CameraRotateHappened != null) {
            CameraRotateHappened(rotation);
        }
    }

    /// <summary>
    /// Returns only the live units, in reverse order of mSelectedBodies, and prunes dead or
    /// destroyed ones from the selection as a side effect.
    /// </summary>
    public List<BaseCharacter> GetSelectedUnits() {
        List<BaseCharacter> res = new List<BaseCharacter>();
        // Walks backwards because DeselectUnit removes the current entry, which would otherwise
        // shift later entries and skip one.
        for (int i = mSelectedBodies.Count - 1; i >= 0; i--) {
            // if the body is not null and it alive, add to the accumulated list
            // otherwise remove from selected bodies
            if (mSelectedBodies[i] != null && mSelectedBodies[i].IsAlive) {
                res.Add(mSelectedBodies[i]);
            } else {
                DeselectUnit(mSelectedBodies[i]);
            }
        }
        return res;
    }

    /// Requests user select from mClickSelectables
    /// <param name="selector">IUnitSelector that decides if clickable units can be clicked and does something when the unit is clicked</param>
    public void RequestSelect(IUnitSelector selector) {
        // make a new list of selectors from the passed in one to call RequestSelect with a list of selectors
        List<IUnitSelector> selectors = new List<IUnitSelector>();
        selectors.Add(selector);
        RequestSelect(selectors);
    }

    /// Requests user select from mClickSelectables
    /// <param name="selectors">IUnitSelector list that decides if clickable units can be clicked and does something when the unit is clicked</param>
    public void RequestSelect(List<IUnitSelector> selectors) {
        // Ends any earlier wait first, so its previews and selectors are cleared before the new
        // selectors are registered.
        CancelWaitForSelect();

        mState = RtsState.WaitForSelect;
        mClickInterrupt.RegisterGroup(selectors);
        // Bumping the id makes any preview coroutine from an earlier request fail its loop test
        // and exit; it starts at -1, so the first request uses 0.
        previewId++;
        StartCoroutine(UpdateSelectionPreviews(previewId));
    }

    int previewId = -1;
    List<BaseCharacter> selectionPreviews = new List<BaseCharacter>();

    /// <summary>
    /// Undoes the preview markers: removes each unit's selection effect, turns off its
    /// GroundedTransform, then empties the list. Destroyed units are skipped.
    /// </summary>
    void ClearSelectionPreviews() {
        if (selectionPreviews != null) {
            foreach (var unit in selectionPreviews) {
                if (unit != null) {
                    unit.RemoveSelectionEffect();
                    var g = unit.GetComponent<GroundedTransform>();
                    if (g != null) {
                        g.enabled = false;
                    }
                }
            }
            selectionPreviews.Clear();
        }
    }

    /// <summary>
    /// Every half second, finds each character in the interrupt's target mask and marks the unit
    /// that mClickInterrupt maps it to. Markers accumulate and are not removed until the loop ends.
    /// The loop ends when a newer request changes previewId, when targets stop being shown, or when
    /// the interrupt holds no selectors.
    /// </summary>
    System.Collections.IEnumerator UpdateSelectionPreviews(int id) {
        ClearSelectionPreviews();

        while (id == previewId && mClickInterrupt.showTargets && mClickInterrupt.Count > 0) {
            // The huge radius makes the sphere cover practically the whole scene, so the mask
            // alone decides which colliders are considered.
            var cols = Physics.OverlapSphere(transform.position, 10000000, (int)mClickInterrupt.targetMask);
            foreach (var c in cols) {
                var fromSelect = c.GetComponent<BaseCharacter>();
                if (fromSelect == null) continue;
                var toSelect = mClickInterrupt.GetTarget(fromSelect);
                // The Contains check stops a target that several colliders map to from getting
                // more than one indicator.
                if (toSelect != null && !selectionPreviews.Contains(toSelect)) {
                    selectionPreviews.Add(toSelect);
                    AddSelectionEffect(toSelect, selectionIndicatorPool.Get());
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
        ClearSelectionPreviews();
    }

    /// Mutate the grunt zombies into special zombies using the data in mergeInfo
    /// Requires you to have the correct number of selected grunt zombies and enough zombie queued units. 
    public bool MutateSelection(MergeInfo mergeInfo, GameObject morphPrefab) {
        /* First, we check if there's enough units to do the merge. */
        List<BaseCharacter> selectedUnits = GetSelectedUnits();
        var unitsToMerge = new List<GameObject>();
        foreach(var unit in selectedUnits){
            // Assumes every selected unit has a UnitProfile; GetComponent returns null for one
            // without, and reading its type would then throw.
            UnitProfile profile = unit.GetComponent<UnitProfile>();
            if(profile.type == UnitProfile.UnitType.Zombie){
                unitsToMerge.Add(unit.transform.gameObject);
            }
        }
        if(unitsToMerge.Count < mergeInfo.numUnitsRequired){ //checks to make sure there's enough grunt zombies to merge into the special zombie
            mLogger.Debug("MutateSelection: Not enough grunt Zombie units (" + unitsToMerge.Count+ " selected, " + mergeInfo.numUnitsRequired + " required)");
            return false;
        }

        /* If we have enough units to merge, we metaphorically choose which units will be the ones that merge (currently based on distance to the centroid) */
        Vector3 centroid = UnDO.GameUtil.FindCentroid(unitsToMerge);
        // Example: with five grunts and three required, the grunts are sorted by distance to the
        // grunt nearest their centroid, and GetRange keeps that grunt plus the two nearest to it.
        GameObject closest = UnDO.GameUtil.FindClosest(centroid, unitsToMerge);
        if(closest != null){
            UnDO.GameUtil.SortObjectsByDistance(closest.transform.position, unitsToMerge);
        }
        unitsToMerge = unitsToMerge.GetRange(0, mergeInfo.numUnitsRequired);

        /* And then the chosen units will be actually deselected so they can't get a command after the merge has started. */
        List<CombatAgent> agentsToMerge = new List<CombatAgent>();
        // Iterates selectedUnits rather than unitsToMerge, so agentsToMerge follows the selection
        // order and comes out short if a chosen unit has no CombatAgent.
        foreach(var unit in selectedUnits){
            if(unitsToMerge.Contains(unit.transform.gameObject)){
                agentsToMerge.Add(unit.CombatAgent);
                // Once deselected, the units get no further orders, and SelectUnit then refuses
                // them while the merge group holds their agents.
                DeselectUnit(unit);
            }
        }

        /* Finally, the units start the merge process */
        if(agentsToMerge.Count == mergeInfo.numUnitsRequired){
            try{
                MergeGroup merge = ScriptableObject.CreateInstance<MergeGroup>();
                merge.init(agentsToMerge, mergeInfo, morphPrefab);
                mMergeGroups.Add(merge);
                foreach(var agent in agentsToMerge){
                    if(agent.GetComponent<CharacterAudio>() != null){
                        agent.GetComponent<CharacterAudio>().OnGuiAction();
                    }
                }
            }
            catch(Exception e){
                mLogger.Error ("Can't create merge group. Merge failed: " + e.ToString ());
                return false;
            }
        }
        else{
            mLogger.Error("Could not get enough grunt units for mutation!");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Picks the highest non-human unit type among selected units that have a special ability, by
    /// the enum's numeric order, starting from Zombie. It returns only the units of that type whose
    /// ability is ready.
    /// </summary>
    public List<BaseCharacter> GetSelectedUnitsReadyForPowerAttack() {
        var returnUnit = new List<BaseCharacter>();
        var selectedUnits = GetSelectedUnits();

        var typeSelected = UnitProfile.UnitType.Zombie;

        foreach (BaseCharacter unit in selectedUnits){
            if(unit.CombatBehavior != null && unit.CombatBehavior.GetSpecialAbility() != null){
                UnitProfile profile = unit.UnitProfile;
                if(profile != null){
                    if((profile.type != UnitProfile.UnitType.Human) && profile.type >= typeSelected) {
                        // A higher type resets the list even when that unit is not ready. Example:
                        // a ready Zombie followed by a not-ready unit of a greater type yields an
                        // empty list.
                        if(profile.type > typeSelected) {
                            typeSelected = profile.type;
                            returnUnit.Clear();
                        }

                        if(unit.CombatBehavior.GetSpecialAbility().IsReady()){
                            returnUnit.Add(unit);
                        }
                    }
                }
                else {
                    mLogger.Error("Could not get UnitProfile for power attack!");
                }
            }
        }

        return returnUnit;
    }

    /// <summary>
    /// Pressing the power key while already waiting for a target cancels the wait instead of
    /// starting a new one.
    /// </summary>
    public void SelectionUsePowerAttack() {
        if(State == RtsState.WaitForSelect) {
            CancelWaitForSelect();
            return;
        }
        var skilledUnits = GetSelectedUnitsReadyForPowerAttack();

        // It's sufficient to check the first of skilled units as they should all have the same type.
        if(skilledUnits.Count > 0) {
            var skill = skilledUnits[0].CombatBehavior.GetSpecialAbility();

            // For a passive skill, the units' selectors are gathered and RequestSelect waits for
            // the player to pick a target. Otherwise each unit fires its power attack immediately
            // through its Commandable.
            if(skill.isPassive) {
                bool atLeastOneReady = false;
                var selectorList = new List<IUnitSelector>();

                foreach(BaseCharacter unit in skilledUnits) {
                    if(skill.IsReady()) {
                        atLeastOneReady = true;
                    }

                    if(unit.CombatBehavior != null && unit.CombatBehavior.GetSpecialAbility() != null && unit.CombatBehavior.GetSpecialAbility().GetSelector() != null) {
                        selectorList.Add(unit.CombatBehavior.GetSpecialAbility().GetSelector());
                    }
                }

                if(atLeastOneReady && selectorList.Count > 0) {
                    RequestSelect(selectorList);
                }
            }
            else {
                foreach(BaseCharacter unit in skilledUnits) {
                    unit.CombatAgent.Commandable.PowerAttack();
                }
            }
        }
    }

    /// <summary>Determines if the mouse position is over the HUD.</summary>
    /// <returns>True if its over the HUD, otherwise false.</returns>
    public bool IsInHud(Vector2 mousePos) {
        // Only layer 14 is tested, against a ray cast from the camera on the object named
        // HUDCamera; without that object the mouse never counts as over the HUD.
        int layerMask = 1 << 14;

        GameObject uiCameraObj = GameObject.Find("HUDCamera");

        if (uiCameraObj != null) {
            // Uses the legacy camera shortcut property, which returns null when the object has no
            // Camera component.
            Camera uiCamera = uiCameraObj.camera;
            Ray hudRay = uiCamera.ScreenPointToRay(mousePos);

            if (Physics.Raycast(hudRay, Mathf.Infinity, layerMask)) {
                mLogger.Debug("RtsControls: IsInHud: Raycast returning true.");
                return true;
            }
        }

        return false;
    }

    public abstract ActionModifier GetModifiers();

    public abstract void LockCameraControls(bool lockCamera);

    /// <summary>
    /// Besides the logger, builds the five particle pools from the inspector templates, so the
    /// templates must be assigned before this runs.
    /// </summary>
    protected virtual void Awake()
    {
        mLogger = PL.Prolog.AttachLogger(this.gameObject);

        selectionSmall = new Pool2<ParticleSystem>(selectionTemplateSmall);
        selectionLarge = new Pool2<ParticleSystem>(selectionTemplateLarge);
        selectionIndicatorPool = new Pool2<ParticleSystem>(selectionIndicatorTemplate);
        moveSmall = new Pool2<ParticleSystem>(moveTemplateSmall);
        moveLarge = new Pool2<ParticleSystem>(moveTemplateLarge);
    }

    private GameObject levelInfoObject = null;
    private LevelInfo levelInfoComponent = null;

    /// <summary>
    /// Overwrites all six camera limits from the LevelInfo on the object named level_info, keeping
    /// the field defaults when either is absent.
    /// </summary>
    public void SetCameraBoundsFromLevelInfoObject()
    {
        levelInfoObject = GameObject.Find("level_info");

        if (levelInfoObject != null) {
            // The found component is cached in a field, so a later call that cannot find
            // level_info still applies the limits from the earlier component.
            levelInfoComponent = levelInfoObject.GetComponent<LevelInfo>();
        }
        else {
            mLogger.Debug("RtsControls: Start: Could not find level_info object. Level info will use default values.");
        }

        if (levelInfoComponent != null) {
            maxAltitude = levelInfoComponent.maxAltitude;
            minAltitude = levelInfoComponent.minAltitude;
            maxX = levelInfoComponent.maxX;
            minX = levelInfoComponent.minX;
            maxZ = levelInfoComponent.maxZ;
            minZ = levelInfoComponent.minZ;
        }
        else {
            mLogger.Debug("RtsControls: Start: Could not find level_info component. Level info will use default values.");
        }
    }

    public void SetCameraBoundsXZ(float newMaxX, float newMinX, float newMaxZ, float newMinZ) {
        maxX = newMaxX;
        minX = newMinX;
        maxZ = newMaxZ;
        minZ = newMinZ;

        return;
    }

    virtual protected void Start() {
        SetCameraBoundsFromLevelInfoObject();
    }

    /// <summary>
    /// Selects every live controlled zombie of the given type without clearing the current
    /// selection; ClickUnit uses it for double clicks.
    /// </summary>
    protected void SelectAll(UnitProfile.UnitType unitType)
    {
        RtsPlayerManager playerManager = (RtsPlayerManager)PlayerManager.Instance;
        List<BaseCharacter> units = playerManager.GetControlledZombies();

        // Walks backwards because null entries are removed from the player manager's list during
        // the loop.
        for (int i = units.Count - 1; i >= 0; i--) {
            BaseCharacter unit = units[i];
            if (unit == null) {
                mLogger.Warn("SelectAll: Controlled zombie " + unit + " was null, removing");
                playerManager.RemoveControlledZombie(unit);
            } else if (unit.IsAlive && unit.GetComponent<UnitProfile>() && unit.GetComponent<UnitProfile>().type == unitType) {
                SelectUnit(unit);
            }
        }
    }

    /// <summary>
    /// Same walk as the typed overload but with no type filter, so every live controlled zombie is
    /// added to the selection.
    /// </summary>
    protected void SelectAll() {
        RtsPlayerManager playerManager = (RtsPlayerManager)PlayerManager.Instance;
        List<BaseCharacter> units = playerManager.GetControlledZombies();

        for (int i = units.Count-1; i >= 0; i--) {
            BaseCharacter unit = units[i];
            if (unit == null) {
                mLogger.Warn("SelectAll: Controlled zombie " + unit + " was null, removing");
                playerManager.RemoveControlledZombie(unit);
            } else if (unit.IsAlive) {
                SelectUnit(unit);
            }
        }
    }

    // Draw our path gizmo!
    void OnDrawGizmos() {
        mNavGroup.DrawGizmos();
    }

    /// <summary>
    /// While a drag is in progress, draws the selection rectangle in GUI coordinates, the same
    /// top-left-origin space FixedUpdateSelecting tests against.
    /// </summary>
    void OnGUI () {
        if (mState == RtsState.Selecting) {
            Rect rect = GetSelectionBounds ();
            
            Color color = GUI.backgroundColor; 
            GUI.backgroundColor = Color.red;

            GUI.Box(rect, GUIContent.none);

            // Restoring the saved colour keeps later GUI drawing from being tinted red.
            GUI.backgroundColor = color;
        }
    }

    void Update () {
        // The subclass reads input and may change mState here, so the switch below sees the state
        // set this same frame.
        ActionModifier modifier = OnUpdateInputState ();
        switch (mState) {
            case RtsState.Selecting: {
                FixedUpdateSelecting (modifier);
                break;
            }
        }
        //remove dead merge groups
        for (int i = mMergeGroups.Count - 1; i >= 0; i--) {
            if (mMergeGroups [i].MergeState == MergeState.MergeDone || mMergeGroups [i].MergeState == MergeState.MergeFailed) {
                mMergeGroups.RemoveAt (i);
            }
        }
    }

    protected abstract ActionModifier OnUpdateInputState ();

    /// <summary>
    /// Returns the first collider's object under the screen point from the main camera, skipping
    /// layers 2 and 9, and fills hit for callers that need the world point.
    /// </summary>
    GameObject Raycast(Vector3 pos, out RaycastHit hit) {
        // Find the position of the mouse cursor on the map.
        Ray r = Camera.main.ScreenPointToRay(pos);
        int mask = (1<<2) | (1 << 9); // ignore raycast and 'nocontrol'
        
        if (Physics.Raycast (r, out hit, Mathf.Infinity, ~mask) && hit.collider != null && hit.collider.gameObject != null) {
            return hit.collider.gameObject;
        }

        return null;
    }

    GameObject Raycast(Vector3 pos) {
        RaycastHit hit;
        return Raycast (pos, out hit);
    }

    /// <summary>
    /// Does nothing unless waiting for a selection. It strips selection effects from every human
    /// unit and the previews, drops the interrupt's selectors and returns to Default.
    /// </summary>
    public void CancelWaitForSelect() {
        if(mState != RtsState.WaitForSelect) return;
        foreach(var body in PlayerManager.Instance.HumanUnits) {
            body.RemoveSelectionEffect();
        }

        ClearSelectionPreviews();

        mClickInterrupt.Cancel();
        mState = RtsState.Default;
    }

    /// <summary>
    /// Consumes the click only while waiting and only if the interrupt accepts unit clicks. An
    /// accepted unit gets its targeted marker, and the wait ends whether or not it was accepted.
    /// </summary>
    protected bool HandleSelectorClick(BaseCharacter unit) {
        if(mState == RtsState.WaitForSelect && mClickInterrupt.HandlesUnitClicks) {
            if(mClickInterrupt.UnitSelected(unit)) {
                unit.SetTargeted(unit.transform.position);
            }

            CancelWaitForSelect();
            mState = RtsState.Default;
            return true;
        }

        return false;
    }

    public bool ClickUnit(BaseCharacter unit, ActionModifier modifier) {
        if (unit == null) {
            return false;
        }

        if(!unit.IsAlive) {
            return false;
        }

        // Runs before the layer and commandable checks, so while waiting, units that could never
        // be selected can still be picked as targets.
        if(HandleSelectorClick(unit)) {
            return true;
        }

        // Tests the bit for the unit's layer in the mask; for example, a unit on layer 9 passes
        // only if bit 512 is set.
        if (unit.CombatAgent == null || unit.CombatAgent.Commandable == null || ((1 << unit.gameObject.layer) & SelectableLayers.value) == 0) {
            return false;
        }

        if ((modifier & ActionModifier.UnitIconClick) != 0) {
            mLastSelectedHudUnit = unit;
        }

        // Control toggles one unit and wins over the other modifiers. Alt only moves the camera to
        // the unit. Otherwise a plain click replaces the selection, Shift adds to it, and a double
        // click also adds every unit of the same type.
        if ((modifier & ActionModifier.Control) != 0) {
            if (unit.IsSelected()) {
                DeselectUnit (unit);
            } else {
                SelectUnit (unit);
            }
        } else if ((modifier & ActionModifier.AltClick) != 0) {
            CameraSeekLocation (unit.gameObject.transform.position);
        } else {
            if ((modifier & ActionModifier.Shift) == 0) {
                DeselectAll();
            }

            SelectUnit(unit);
            if((modifier & ActionModifier.DoubleClick) != 0) {
                var profile = unit.GetComponent<UnitProfile>();
                if(profile != null) {
                    SelectAll(profile.type);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Handles a select click. A unit goes to ClickUnit, while ground reaches the interrupt only
    /// during a wait. Missing everything, or being over the HUD, returns false.
    /// </summary>
    protected bool MainClick(Vector3 pos, ActionModifier modifier) {
        // Ignore clicks on the HUD.
        RaycastHit hit;
        GameObject hitObject = Raycast(pos, out hit);
        if(hitObject == null) return false;

        if (IsInHud(pos)) {
            mLogger.Debug("Ignore NGUI click hit");
            return false;
        }

        BaseCharacter unit = hitObject.GetComponent<BaseCharacter>();
        if(unit == null) {
            // The wait ends only when the interrupt reports that the ground point was used;
            // otherwise it keeps waiting for another click.
            if(mState == RtsState.WaitForSelect	&& mClickInterrupt.HandlesGroundClicks) {
                if(mClickInterrupt.GroundSelected(hit.point)) {
                    CancelWaitForSelect();
                }
            }
            return false;
        }

        return ClickUnit(unit, modifier);        
    }

    /// <summary>
    /// Turns a command click into orders for the selected units. A live character under the cursor
    /// means attack it, and anything else means move to the hit point. Returns true if any unit
    /// received an order.
    /// </summary>
    protected bool ActionClick(ActionModifier modifier, Vector3 pos) {
        mLogger.Debug("Action click");
        // Ignore clicks on the HUD.
        if (IsInHud(pos)) {
            mLogger.Debug("Ignore NGUI click hit");
            return false;
        }

        bool didAction = false;

        RaycastHit hit;

        // If we didn't hit anything (e.g. an NGUI object), return immediately.
        GameObject hitObject = Raycast(pos, out hit);
        if(null == hitObject){
            mLogger.Warn("RtsControls: ActionClick had no raycast intersection");
            return false;
        }

        //this isn't really an action click... but works for now
        BaseCharacter clickedCharacter = hitObject.GetComponent<BaseCharacter>();
        // A disabled character is treated like ground, so the click becomes a move order.
        if(null != clickedCharacter && !clickedCharacter.enabled) {
            clickedCharacter = null;
        }

        
        // While waiting, the click is always consumed. With AllowSelect it may pick the target,
        // and without it the wait is cancelled.
        if(mState == RtsState.WaitForSelect) {
            if((modifier & ActionModifier.AllowSelect) != 0) {
                return HandleSelectorClick(clickedCharacter);
            }

            CancelWaitForSelect();

            return true;
        }

        List<BaseCharacter> selectedUnits = GetSelectedUnits();

        // Nothing to do if nothing is selected.
        if(selectedUnits.Count == 0) {
            return false;
        }

        // Now iterate through the selected units and create a list of commandable
        // units and their commands.
        List<Commandable> commandableUnits = null;
        Commandable.CommandStatus commandStatus = Commandable.CommandStatus.NotInCommand;
        bool hasMovingLargeUnit = false;
        for (int i = 0; i < selectedUnits.Count; ++i) 
        {
            // A selected unit that was itself clicked gets no order.
            if(hitObject == selectedUnits[i].gameObject)
            {
                continue;
            }
            
            BaseCharacter unit = selectedUnits [i];
            Commandable command = unit.GetComponent<Commandable> ();
            if (null == command || !command.IsCommandable) 
            {
                mLogger.Warn("Unit " + unit + " not commandable, skipping.");
                continue;
            }

            // clickedCharacter does not change during the loop, so every unit takes the same
            // branch and commandStatus is fixed by whichever unit reaches it first.
            if(null != clickedCharacter)
            {
                //means its attacking
                if(!clickedCharacter.IsAlive)
                {
                    continue;
                }
                // Units on the zombie layer are skipped as attack targets unless targetOwnUnits is
                // set.
                if(!targetOwnUnits && clickedCharacter.gameObject.layer == UnDO.GameUtil.LayerZombies)
                {
                    continue;
                }

                // Only tankZombies can attack units that are only vulnerable to tankZombies
                if(clickedCharacter.onlyVulnerableToTankZombie && unit.UnitProfile.type != UnitProfile.UnitType.TankZombie)
                {
                    continue;
                }
                
                if(null == commandableUnits) 
                {
                    commandableUnits = new List<Commandable>();
                    commandStatus = Commandable.CommandStatus.CmdAttack;
                }
                commandableUnits.Add (command);
                didAction = true;
            }
            //means its moving
            else
            {
                if(null == commandableUnits) 
                {
                    commandableUnits = new List<Commandable>();
                    commandStatus = Commandable.CommandStatus.CmdMove;
                }
                commandableUnits.Add (command);
                // Clearing the enemy stops a unit from returning to its previous fight after the
                // move.
                unit.CombatBehavior.SetEnemy (null);
                // One large unit is enough to make the move marker the large one.
                if(IsLargeUnit(unit)) {
                    hasMovingLargeUnit = true;
                }
                unit.DeletePreviousTargetedParticleSystem();
                didAction = true;
            }

        }
        
        // If there's at least one commandable unit, send the command.
        if(null != commandableUnits)
        {
            if(commandStatus == Commandable.CommandStatus.CmdMove) {
                // Every moving unit goes into one nav group sharing the single destination at the
                // hit point.
                mNavGroup.SetNavGroup(commandableUnits);
                mNavGroup.SetDestination(hit.point);

                // spawn move marker regardless if the unit is in command queue or not
                ParticleSystem ps = null;
                if(hasMovingLargeUnit) {
                    ps = (ParticleSystem) moveLarge.Get();
                }
                else {
                    ps = (ParticleSystem) moveSmall.Get();
                }

                // The marker sits slightly above the hit point instead of exactly on the surface.
                Vector3 cursorPos = new Vector3(hit.point.x, hit.point.y + 0.01f, hit.point.z);
                ps.transform.position = cursorPos;
                foreach(Commandable commandable in commandableUnits){
                    if(commandable.GetComponent<CharacterAudio>() != null){
                        commandable.GetComponent<CharacterAudio>().OnGuiAction();
                    }
                }
            }
            // Handles the clicked character planting a flag as well
            else if(commandStatus == Commandable.CommandStatus.CmdAttack) { 
                mLogger.Debug("RtsControls CmdAttack: " + clickedCharacter);
                clickedCharacter.SetTargeted(clickedCharacter.transform.position);
                // If a agents list of attack points is specified, then it should sort all the agents based on distance to attack points
                if(clickedCharacter.attackPoints != null)
                {
                    mLogger.Debug("Sorting agents by distance to target");
                    // Squared distances give the same nearest-first order as real distances
                    // without a square root.
                    commandableUnits.Sort(delegate(Commandable a, Commandable b) {
                        return Vector3.SqrMagnitude(a.transform.position - clickedCharacter.transform.position).CompareTo(Vector3.SqrMagnitude(b.transform.position - clickedCharacter.transform.position));
                    });
                }
                foreach(Commandable commandable in commandableUnits){
                    // A unit's old target marker is replaced only when its target changes, so
                    // clicking the same enemy again keeps the existing marker.
                    if(commandable.Character.GetPreviousTargetedAgent() != clickedCharacter) {
                        commandable.Character.DeletePreviousTargetedParticleSystem();
                        commandable.Character.SetPreviousTargetedAgent(clickedCharacter);
                    }
                    
                    commandable.PursueEnemy(clickedCharacter);
                    if(commandable.GetComponent<CharacterAudio>() != null){
                        commandable.GetComponent<CharacterAudio>().OnGuiAction();
                    }
                }
            }
            else {
                mLogger.Warn("ActionClick: unhandled command status");
            }
        }

        return didAction;
    }

    private Pool2<ParticleSystem> selectionSmall;
    private Pool2<ParticleSystem> selectionLarge;
    private Pool2<ParticleSystem> selectionIndicatorPool;
    private Pool2<ParticleSystem> moveSmall;
    private Pool2<ParticleSystem> moveLarge;

    public bool targetOwnUnits = false;

    public ParticleSystem selectionTemplateSmall;
    public ParticleSystem selectionTemplateLarge;
    public ParticleSystem selectionIndicatorTemplate;
    
    public ParticleSystem moveTemplateSmall;
    public ParticleSystem moveTemplateLarge;
    
    /// <summary>
    /// Despite the name, Update calls this every frame while Selecting. Live characters within 500
    /// units of the player whose screen position lies in the drag box become the selection.
    /// </summary>
    private void FixedUpdateSelecting (RtsControls.ActionModifier modifier) {
        Vector3 center = PlayerManager.Instance.transform.position;
        // This culling happens based on the player position.
        Collider[] hits = Physics.OverlapSphere (center, 500.0f, SelectableLayers.value);
        Rect selectionRect = GetSelectionBounds ();
        List<BaseCharacter> inBounds = new List<BaseCharacter> ();
        // Iterate through the cullled bounds; if it's in screen space and part of
        // the selected bounds, then add it to the list.
        foreach (Collider c in hits) {            
            BaseCharacter body = c.GetComponent<BaseCharacter>();
            if(body == null || !body.IsAlive) {
                continue;
            }

            Vector3 screenPos = Camera.main.WorldToScreenPoint (c.transform.position);
            // WorldToScreenPoint measures y from the bottom, while the drag box uses GUI
            // coordinates measured from the top, so y is flipped before comparing.
            screenPos.y = Screen.height - screenPos.y;
            if (screenPos.x >= selectionRect.xMin && screenPos.x <= selectionRect.xMax &&
                screenPos.y >= selectionRect.yMin && screenPos.y <= selectionRect.yMax) {            
                inBounds.Add (body);
            }
        }

        // Unless shift is down, go through the list of selected objects
        // and remove any objects that are now outside the selection bounds.
        // That means if you point at a clump of men while shift is down, the already
        // selected men that are off camera maintain their selection.
        if ((modifier & ActionModifier.Shift) == 0) {
            // Backwards because DeselectUnit removes entries from mSelectedBodies.
            for (int i = mSelectedBodies.Count - 1; i >= 0; i--) {
                BaseCharacter unit = mSelectedBodies[i];
                if (!inBounds.Contains (unit)) {
                    DeselectUnit (unit);
                }
            }
        }

        // Select the units in selection bounds.
        foreach (BaseCharacter unit in inBounds) {
            SelectUnit (unit);
        }
    }

    /// <summary>
    /// Only TankZombie and BrainZombie count as large; they get the large selection and move
    /// effects.
    /// </summary>
    bool IsLargeUnit(BaseCharacter unit) {
        if(unit.UnitProfile != null) {
            if(unit.UnitProfile.type == UnitProfile.UnitType.TankZombie ||
                unit.UnitProfile.type == UnitProfile.UnitType.BrainZombie) {
                return true;
            }
        }
        return false;
    }

    Pool2<ParticleSystem> GetSelectionPool(BaseCharacter unit) {
        return IsLargeUnit(unit) ? selectionLarge : selectionSmall;
    }

    Pool2<ParticleSystem> GetMovementPool(BaseCharacter unit) {
        return IsLargeUnit(unit) ? moveLarge : moveSmall;
    }

    // Add and play an effect to an entity.
    void AddSelectionEffect(BaseCharacter unit, Pooled<ParticleSystem> effect) {
        unit.RemoveSelectionEffect();

        unit.SetSelectionEffect(effect);
        var system = (ParticleSystem)effect;
        system.transform.parent = unit.transform;
        system.transform.localPosition = Vector3.zero;
        system.Play(true);
		if(unit.shadowPlane != null)
		{
			unit.shadowPlane.SetActive(active);
		}
    }

    /// <summary>
    /// Does nothing for a unit already selected. Otherwise it refuses units whose agent is in a
    /// merge group, then adds the unit with a size-matched pooled effect and plays its select sound
    /// if one is set.
    /// </summary>
    public void SelectUnit(BaseCharacter unit) {

        // Ignore units in the merge groups.
        if (!mSelectedBodies.Contains(unit)) {
            foreach (MergeGroup mergeGroup in mMergeGroups) {
                if (unit.CombatAgent != null && mergeGroup.Contains(unit.CombatAgent)) {
                    mLogger.Debug("Can not select zombie that is in a mutate merge group.");
                    return;
                }
            }

            mSelectedBodies.Add(unit);

            // Removing first keeps an effect left over from a preview or earlier selection from
            // staying attached next to the new one.
            unit.RemoveSelectionEffect();

            Pooled<ParticleSystem> system = GetSelectionPool(unit).Get();
            unit.SetSelectionEffect(system);
            var particleSystem = system.Value();
            particleSystem.transform.parent = unit.transform;
            particleSystem.transform.localPosition = Vector3.zero;
    
            unit.SetSelected(true);

            CharacterAudio characterAudio = unit.GetComponent<CharacterAudio>();
            if(null != characterAudio && null != characterAudio.unitSelectAudio) {
                SoundManager.Instance.PlaySound(characterAudio.unitSelectAudio);
            }
        }
    }

    /// <summary>
    /// Only units in the selection are touched. A destroyed unit is still removed from the list but
    /// skips the per-unit calls.
    /// </summary>
    public void DeselectUnit(BaseCharacter unit) {
        if (mSelectedBodies.Contains(unit)) {
            if (unit != null) {
                unit.SetSelected(false);
                //Close an open popup menu
                PopupMenu pm = unit.GetComponent<PopupMenu>();
                if(pm != null) {
                    pm.CloseMenu();
                }
            }
            mSelectedBodies.Remove(unit);
            // Dropping the unit from the interrupt can leave it with no selectors, which ends a
            // pending selection wait.
            mClickInterrupt.Remove(unit);

            if(mClickInterrupt.Count == 0) {
                CancelWaitForSelect();
            }
        }
    }

    /// <summary>
    /// Null entries are skipped by the loop, and the final Clear removes them too.
    /// </summary>
    public void DeselectAll() {
        for (int i = mSelectedBodies.Count - 1; i >= 0; i--) {
            BaseCharacter unit = mSelectedBodies[i];
            if (unit != null) {
                DeselectUnit(unit);
            }
        }

        mSelectedBodies.Clear();
    }

    /// <summary>
    /// Replaces slot groupId with a new group built from the current live selection, destroying any
    /// previous group there first.
    /// </summary>
    protected void CreateGroup(int groupId) {
        if (groupId < 0 || groupId >= mSelectionGroups.Length) {
            return;
        }

        if (mSelectionGroups [groupId] != null) {
            mSelectionGroups[groupId].DestroyGroup ();
        }

        mSelectionGroups [groupId] = new SelectGroup (GetSelectedUnits ());
    }

    /// <summary>
    /// An empty slot leaves the current selection untouched; a filled one replaces the selection
    /// with the group's units.
    /// </summary>
    protected void SelectGroup(int groupId) {
        if (groupId < 0 || groupId >= mSelectionGroups.Length) {
            return;
        }

        if (mSelectionGroups [groupId] != null) {
            DeselectAll();

            foreach (BaseCharacter unit in mSelectionGroups[groupId].mSelectedBodies) {
                SelectUnit (unit);
            }
        }
    }

    protected void OnCancelSpawn() {
        return;
    }

    protected void OnSpawnZombie(Vector3 screenPoint) {
        return;
    }

    /// <summary>
    /// Orders the drag corners into a rectangle. Example: start (100, 50) and end (40, 80) give x
    /// 40, y 50, width 60 and height 30.
    /// </summary>
    private Rect GetSelectionBounds() {
        float maxX = mStartSelect.x;
        float minX = mStartSelect.x;

        float maxY = mStartSelect.y;
        float minY = mStartSelect.y;

        if (mEndSelect.x < minX) {
            minX = mEndSelect.x;
        }

        if (mEndSelect.x > maxX) {
            maxX = mEndSelect.x;
        }

        if (mEndSelect.y < minY) {
            minY = mEndSelect.y;
        }

        if (mEndSelect.y > maxY) {
            maxY = mEndSelect.y;
        }

        return new Rect (minX, minY, maxX-minX, maxY-minY);
    }

    /// <summary>
    /// Clamps x and z to the camera bounds, for example x = -60 with minX = -50 becomes -50. If a
    /// minimum exceeds its maximum, the maximum check runs second and wins.
    /// </summary>
    protected Vector3 ConstrainCameraXZ(Vector3 position) {
        if (position.x < minX) {
            position.x = minX;
        }

        if (position.x > maxX) {
            position.x = maxX;
        }

        if (position.z < minZ) {
            position.z = minZ;
        }

        if (position.z > maxZ) {
            position.z = maxZ;
        }

        return position;
    }

    /// <summary>
    /// Clamps height to the altitude range; y = 12 with maxAltitude = 10 becomes 10, and x and z
    /// pass through unchanged.
    /// </summary>
    protected Vector3 ConstrainCameraY(Vector3 position) {
        if (position.y < minAltitude) {
            position.y = minAltitude;
        }

        if (position.y > maxAltitude) {
            position.y = maxAltitude;
        }

        return position;
    }

    public void CameraSeekLocation(Vector3 cameraDst) {
        mLogger.Debug("CameraSeekLocation: mCurrentUnit = " + cameraDst);

        // Both calls use the string name, which lets StopCoroutine end a seek already running
        // before the new one starts.
        StopCoroutine ("CameraSeekCoroutine");
        StartCoroutine ("CameraSeekCoroutine", cameraDst);
    }

    /// <summary>
    /// Eases the camera toward the clamped destination until panning or rotating clears mSeeking,
    /// progress reaches 1, or the camera comes within 0.02 on x and z. Height is not clamped here.
    /// </summary>
    System.Collections.IEnumerator CameraSeekCoroutine(Vector3 cameraDst) {
        mSeeking = true;
        cameraDst = ConstrainCameraXZ (cameraDst);

        float i = 0.0F;
        float duration = 2;
        // A rate of 0.5 per second brings the progress value to 1 after about two seconds of
        // frames.
        float rate = 1.0F / duration;

        while (mSeeking && i < 1) {
            i += Time.deltaTime * rate;
            transform.position = UnDO.Util.Sinerp (transform.position, cameraDst, 0.1f, i);
            // The offset is taken before the yield, so the snap check uses the previous frame's
            // position.
            Vector3 deltaToDestination = transform.position - cameraDst;

            yield return null;

            if (Mathf.Abs(deltaToDestination.x) < 0.02f && Mathf.Abs(deltaToDestination.z) < 0.02f) {
                mSeeking = false;
                // Snapping removes the last tiny gap left by the easing once the camera is close
                // enough.
                transform.position = cameraDst;
            }
        }

        yield break;
    }
}
