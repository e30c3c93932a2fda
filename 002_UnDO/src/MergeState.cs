/// <summary>
/// Progress of one MergeGroup: WaitingForMerge while the members gather, PerformingMerge while the
/// morph runs, then MergeDone, or MergeFailed once it is cancelled. NotMerging is the value before
/// a group is set up.
/// </summary>
public enum MergeState
{
    NotMerging,
    WaitingForMerge,
    PerformingMerge,
    MergeDone,
    MergeFailed
}
