/*
 * Forwards a hit value to subscribers of E_EvntHitReceived; with none, the hit is dropped.
 */
using UnityEngine;


public class ReceiveHit : MonoBehaviour 
{
	public event EvntHitReceived E_EvntHitReceived;
	public delegate void EvntHitReceived(int _valueHit);

	#region public method 
	
	public void GotHit(int _valueHit)
	{
		if (E_EvntHitReceived != null)
		{
			E_EvntHitReceived(_valueHit);
		}
	}
	
	#endregion
}
