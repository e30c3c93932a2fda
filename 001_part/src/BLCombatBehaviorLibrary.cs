using Behave.Runtime;

/// @file   BLCombatBehaviorLibrary.cs
/// @date   09/12/2014
/// 
/// @brief  Declarations of constants for referring to various Actions,
///         Decorators, Contexts, Priorities and Trees that the library
///         provides.

/// This class provides mappings between textual and integer identifiers of the
/// items in this library as well as utility functions for determining the
/// types of the stored constant identifiers.
public class BLCombatBehaviorLibrary
{
    /// List of Action node type identifiers that map to included Actions in
    /// this library.
    public enum ActionType
    {        
        /// <summary>
        /// Starting at 1 keeps 0 out of the action range.
        /// </summary>
        Attack = 1,
        BeginScript,
        CancelEnemy,
        CmdInterrupt,
        Cower,
        Debug,
        EndCmd,
        FaceEnemy,
        Flee,
        Idle,
        InterruptScript,
        IsReadyToMerge,
        Merge,
        MoveToDestination,
        PickTarget,
        PlayAnimation,
        PowerAttack,
        Reload,
        ScriptFailure,
        ShouldRepeatScript,
        Spawn,
        StunInterrupt,
        Stunned,
        Success,
        TakeInterest,
        Unknown
    }

    /// List of Decorator node type identifiers that map to included Decorators
    /// in this library.
    public enum DecoratorType
    {
        /// <summary>
        /// Follows ActionType.Unknown (26), so the single decorator id is 27 and never overlaps an
        /// action id.
        /// </summary>
        Unknown = (int)ActionType.Unknown + 1,
    }

    /// List of Priority node type identifiers that map to included Priority
    /// functions in this library.
    public enum PriorityType
    {
        Unknown = 0
    }

    /// List of Tree identifiers that map to included Trees in this library.
    public enum TreeType
    {
        CombatAgent = 0,
        Follow,
        Unknown
    }
    
    /// List of Context node type identifiers that map to included Context functions
    /// in this library.
    public enum ContextType
    {                        
        Unknown = 1
    }
   
    /// Instantiates a new instance of the specified tree with the given agent.
    public static Tree InstantiateTree
    (
        TreeType                                treeType,
        BACombatBehaviorLibrary_NewCombatAgentBlueprint agent
    )
    {
        // Check for a supported TreeType.
        switch (treeType)
        {
            // Every other type falls through below. The IAgent cast picks the other overload
            // rather than calling this one again.
            case TreeType.CombatAgent:
                return new BTCombatBehaviorLibraryT0(agent);                
        }

        // Default.
        return BLCombatBehaviorLibrary.InstantiateTree(treeType, (IAgent)agent);
    }

    /// Instantiates a new instance of the specified tree with the given agent.
    public static Tree InstantiateTree(TreeType treeType, IAgent agent)
    {
        // Check for a supported TreeType.
        switch (treeType)
        {
            // Unknown and any unlisted value return null, so callers must check the result.
            case TreeType.CombatAgent:
                return new BTCombatBehaviorLibraryT0(agent);                
            case TreeType.Follow:
                return new BTCombatBehaviorLibraryT1(agent);
        }

        // Default instantiation.
        return null;
    }

    /// Look up the Constant that identifies a given tree's type.
    public static TreeType Type(Tree tree)
    {
        // Check to see if it is a CombatAgent Tree.
        if (tree is BTCombatBehaviorLibraryT0)
        {
            return TreeType.CombatAgent;
        }

        // Check if it is a Follow tree.
        if (tree is BTCombatBehaviorLibraryT1)
        {
            return TreeType.Follow;
        }

        // A null tree also ends here, because "is" is false for null.
        return TreeType.Unknown;
    }

    public static bool IsAction(int id)
    {
        // The range is 1 to 26 and includes ActionType.Unknown. Unknown must stay the last action,
        // or actions added after it fall outside this check.
        return (id >= (int)ActionType.Attack && id <= (int)ActionType.Unknown);
    }

    public static bool IsDecorator(int id)
    {
        // Only 27 qualifies until more decorators are added.
        return (id >= (int)DecoratorType.Unknown && id <= (int)DecoratorType.Unknown);
    }
}
