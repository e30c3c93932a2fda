/*
 * Tests mission goals run through GoalManager. The goals are a kill goal with its arrow,
 * notification and achievement, a game-over goal that fails the mission, and tutorial goals that
 * complete only while active. Each goal object is set up before stepping, so that activateOnEnable
 * or an explicit ActivateGoal call starts it. mission.Result records how the mission ended.
 */
using UnityEngine;
using Xunit;

// Job 13: mission goals.
public class GoalTests : GameTest
{
    [Fact]
    public void KillingTheMarkedHumanCompletesTheGoalAndEndsTheMission()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter target = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 6f), false);
        // The target ignores its sensor, so the zombie can reach it and kill it without a fight.
        target.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        GameObject arrow = new GameObject("goal_arrow");
        arrow.AddComponent<GoalArrow>();

        GameObject goalObject = new GameObject("goal_kill_target");
        // The goal object stands on the target, so the arrow pointing to the goal should stay
        // within 5 m of it.
        goalObject.transform.position = target.transform.position;
        GameObject notification = MissionScene.Child(goalObject, "target_down_popup");
        notification.SetActive(false);
        GoalKillUnits goal = goalObject.AddComponent<GoalKillUnits>();
        goal.title = "Kill the shopkeeper";
        goal.unitsToKill = new BaseCharacter[] { target };
        goal.notificationForCompletion = notification;
        // endMissionOnCompletion ties the kill to mission.Result. The achievement listens to this
        // goal, and AchievementManager logs its progress.
        goal.endMissionOnCompletion = true;
        goal.activateOnEnable = true;
        AchievementOnGoalCompletion achievement = new GameObject("achievement").AddComponent<AchievementOnGoalCompletion>();
        achievement.goal = goal;
        achievement.achievementName = "first_blood";
        new GameObject("AchievementManager").AddComponent<AchievementManager>();

        EngineHost.Step(3);
        Assert.True(goal.IsActive);
        Assert.True(arrow.activeSelf);
        Assert.True(Vector3.Distance(arrow.transform.position, goalObject.transform.position) < 5f);

        Assert.True(EngineHost.RunUntil(() => mission.Result.HasValue, 30f));
        Assert.True(mission.Result.Value);
        Assert.False(target.IsAlive);
        Assert.True(goal.IsComplete());
        Assert.True(notification.activeSelf);
        // The arrow hides only one step after completion.
        EngineHost.Step();
        Assert.False(arrow.activeSelf);
        Assert.Contains(EngineHost.Log, line => line.Contains("reporting first_blood progress 100"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LosingTheLastZombieFailsTheMissionThroughTheGameOverGoal()
    {
        // Build(1, 1) yields one zombie and one human. Both are told to ignore their sensors, so
        // nobody fights.
        MissionScene.Mission mission = MissionScene.Build(1, 1);
        GameObject goals = GameObject.Find("goals");
        GoalGameOver gameOver = goals.AddComponent<GoalGameOver>();
        gameOver.endMissionOnCompletion = true;
        gameOver.missionSuccess = false;
        gameOver.activateOnEnable = true;
        mission.Humans[0].CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        mission.Zombies[0].CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        EngineHost.Step(3);

        BaseCharacter zombie = mission.Zombies[0];
        // A hit of exactly MaxHealth, with no attacker, kills the only zombie.
        zombie.DoDamage(new UnDO.WeaponHit(zombie.MaxHealth, null, zombie, null));
        Assert.False(mission.Result);
        Assert.True(gameOver.IsComplete());
        // The human still lives, so the kill-all goal stays open while game over completes.
        Assert.False(goals.GetComponent<GoalKillAllHumans>().IsComplete());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CameraGoalWaitsForActivationAndIconGoalForADoubleClick()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        MissionScene.Place(mission.ZombiePrefab, new Vector3(0f, 0f, 0f), true);
        GameObject tutorial = new GameObject("tutorial_goals");
        GoalDoubleClickAnyUnitIcon doubleClick = tutorial.AddComponent<GoalDoubleClickAnyUnitIcon>();
        GoalMoveCameraToLocation moveCamera = tutorial.AddComponent<GoalMoveCameraToLocation>();
        EngineHost.Step(3);

        // The camera rig already stands over the place, but the goal is not active yet.
        Assert.False(moveCamera.IsComplete());
        // Activation alone is not enough: the check runs on the next step, after which the goal is
        // complete and no longer active.
        GoalManager.Instance.ActivateGoal(moveCamera);
        EngineHost.Step();
        Assert.True(moveCamera.IsComplete());
        Assert.False(moveCamera.IsActive);

        // The first icon in the HUD grid belongs to the one placed zombie.
        GameObject icon = mission.PlayerManager.GetRtsHUD().unitIconsGrid.transform.GetChild(0).gameObject;
        GoalManager.Instance.ActivateGoal(doubleClick);
        EngineHost.Send(icon, "OnDoubleClick", null);
        Assert.True(doubleClick.IsComplete());
        Assert.Empty(EngineHost.Exceptions);
    }
}
