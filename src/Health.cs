/*
 * Keeps a base health value and a current value, and copies the base into the current value in
 * Start and in RestoreHealth. RemoveHealth clamps the current value at zero and raises
 * E_EvntNoHealth once, until RestoreHealth clears isDead.
 */
using UnityEngine;

public class Health : MonoBehaviour 
{
	private int _health; 
	public int health = 100;
	private bool isDead;


	public event EvntNoHealth E_EvntNoHealth;
	public delegate void EvntNoHealth();

	// Use this for initialization
	void Start () 
	{
		_health = health;
	}
	
	#region public methods
	
	public int GetHealth()
	{
		return _health;
	}
	
	public void SetNewHealth(int thevalue)
	{
		health = thevalue;
	}	
	
	public void RestoreHealth()
	{
		isDead = false;
		_health = health;
	}
	
	public void RemoveHealth(int _value)
	{
		_health = System.Math.Max(_health - _value, 0);
		if (_health <= 0 && !isDead)
		{
			isDead = true;
			if (E_EvntNoHealth != null)
			{
				E_EvntNoHealth();
			}
		}
	}
	
	#endregion	
}
