using System;
using System.Collections.Generic;
using UnityEngine;

public class GoalDestroyObjects : BaseGoal
{
    public Destructible[] objectsToDestroy;
    /// <summary>
    /// Holds the objects still standing, built in OnStart from objectsToDestroy.
    /// </summary>
    private List<Destructible> destroyList;
    public bool showArrowInScene = true;

    public override bool HasPosition
    {
        get
        {
            return showArrowInScene;
        }
    }

    public override Transform Transform
    {
        get
        {
            return this.transform;
        }
    }

    //In the event we need to populate this list from another class
    //this allows us to bypass the Inspector hookup.
    public void AddObjectToDestroyList(Destructible destructible)
    {
        destroyList.Add(destructible);
    }

    protected override void OnStart()
    {
        //Convert Array to List for easier handling
        destroyList = new List<Destructible>(objectsToDestroy);
        RegisterForObjectDestructionEvents();
    }

    /// <summary>
    /// This is in the event we need to populate this list from another class
    /// Have the calling class simply register for the event after having constructed the arrays.
    /// This allows us to bypass the Inspector hookup.
    /// </summary>
    public void RegisterForObjectDestructionEvents()
    {
        foreach (Destructible unit in destroyList)
        {
            // Removing an absent handler does nothing, so calling this again never stacks
            // handlers.
            unit.DestructEvent -= AnotherOneBitesTheDust;
            //We only ever want to register for this event once.
            unit.DestructEvent += AnotherOneBitesTheDust;
        }
    }
    /// <summary>
    /// Method handles all events that hit for object destruction.
    /// We remove the specified object from the list and we'll
    /// try to match the other objects down...down to zero.
    /// Like a reverse count.
    /// </summary>
    /// <param name="destructible"></param>
    private void AnotherOneBitesTheDust(Destructible destructible)
    {
        // Events from unlisted objects skip removal but still reach the empty check.
        if (destroyList.Contains(destructible))
        {
            //remove this particular object
            destroyList.Remove(destructible);
            // Once counted, the object stops reporting, so a second event from it is not heard.
            destructible.DestructEvent -= AnotherOneBitesTheDust;
        }

        //If the list is empty, we are done.
        if (destroyList.Count <= 0 && !IsComplete())
        {
            SetCompleted();
        }
    }

}
