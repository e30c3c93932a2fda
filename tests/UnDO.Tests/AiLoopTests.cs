using UnityEngine;
using Xunit;

// Job 1: the unit AI loop.
public class AiLoopTests : GameTest
{
    [Fact]
    public void ZombieSensesChasesFacesAndAttacksAHuman()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 8f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;

        EngineHost.Step(3);
        Assert.Same(human, zombie.CombatBehavior.GetEnemy());

        Assert.True(EngineHost.RunUntil(() => human.Health < human.MaxHealth, 10f));
        Assert.True(Vector3.Distance(zombie.transform.position, human.transform.position) < 2.5f);
        Vector3 toHuman = (human.transform.position - zombie.transform.position).normalized;
        Assert.True(Vector3.Dot(zombie.transform.forward, toHuman) > 0.99f);
        Assert.Empty(EngineHost.Exceptions);
    }
}
