/// <summary>
/// What an RtsUnit is doing.
/// </summary>
public enum UnitState
{
    Idle,
    Moving,
    Attacking,
    Dead
}
