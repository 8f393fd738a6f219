/// <summary>
/// Four states of an entity: idle, walking, dying and dead.
/// </summary>
public enum EntityStates
{
	Idle,
	Walking,
	Dying,
	Dead
}
