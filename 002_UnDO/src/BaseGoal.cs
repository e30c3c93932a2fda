/*
 * Base for mission objectives. On Start it attaches a logger, runs the subclass OnStart hook, then
 * registers with GoalManager and activates itself if activateOnEnable is set. Subclasses detect
 * their own condition, through event handlers or doGoalUpdate, and call SetCompleted. SetCompleted
 * acts once: it deactivates the goal and calls OnCompleted, which fires GoalCompletedEvent, shows
 * the popup, may end the mission, reports the achievement and last calls handleOnCompleted.
 * OnDestroy deactivates the goal in GoalManager.
 */
using System;
using UnityEngine;

public abstract class BaseGoal : MonoBehaviour, IGoal
{
    public string title;
    public string description;
    public bool endMissionOnCompletion;
    public bool missionSuccess = true;
    public bool useAltEndPopup;
    public GameObject popupPrefab;
    public string achievementName;
    public bool isBonus;
    public bool activateOnEnable;

    protected PL.Prolog mLogger;

    public event Action<BaseGoal> GoalCompletedEvent;

    public bool IsActive { get; set; }

    public bool IsBonus
    {
        get
        {
            return isBonus;
        }
    }

    private bool isComplete;

    /// <summary>
    /// Saved with the object but hidden in the Inspector; it is read and written only through
    /// Priority.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private int mPriority;

    protected virtual void Start()
    {
        mLogger = PL.Prolog.AttachLogger(this.gameObject);
        // OnStart runs after mLogger is attached, so subclasses can log from it, and before the
        // goal is registered with GoalManager.
        OnStart();
        if (GoalManager.Instance != null)
        {
            GoalManager.Instance.AddObjective(this);
            if (activateOnEnable)
            {
                GoalManager.Instance.ActivateGoal(this);
            }
        }
    }

    protected virtual void OnDestroy()
    {
        if (GoalManager.Instance != null)
        {
            GoalManager.Instance.DeactivateGoal(this);
        }
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnCompleted()
    {
        if (GoalCompletedEvent != null) GoalCompletedEvent(this);

        if (popupPrefab != null)
        {
            MonoBehaviour.Instantiate(popupPrefab);
        }

        if (endMissionOnCompletion && PlayerManager.Instance != null)
        {
            PlayerManager.Instance.EndMission(missionSuccess, useAltEndPopup);
        }

        // Progress of 100 is reported only when achievementName is non-null and non-empty.
        if (achievementName != null && achievementName.Length > 0 && AchievementManager.instance != null)
        {
            AchievementManager.instance.ReportProgress(achievementName, 100);
        }
        handleOnCompleted();
    }

    //for subclasses which may need to do things when the goal completes
    protected virtual void handleOnCompleted()
    {
    }

    public string Title
    {
        get
        {
            return title;
        }
    }

    public int Priority
    {
        get
        {
            return mPriority;
        }
        set
        {
            mPriority = value;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
    }

    public bool IsComplete()
    {
        return isComplete;
    }

    public void UpdateGoal()
    {
        // Once the goal is complete, doGoalUpdate is no longer called.
        if (!IsComplete())
        {
            doGoalUpdate();
        }
    }

    public virtual bool HasPosition
    {
        get
        {
            return false;
        }
    }

    public virtual Transform Transform
    {
        get
        {
            return null;
        }
    }

    protected virtual void doGoalUpdate()
    {
    }

    public void SetCompleted()
    {
        if (isComplete == false)
        {
            isComplete = true;
            // Unlike Start and OnDestroy, this line does not null-check GoalManager.Instance.
            // mLogger is only set in Start, so completion expects both to exist.
            GoalManager.Instance.DeactivateGoal(this);

            mLogger.Info("Goal " + this.name + " completed");
            OnCompleted();
        }
    }
}
