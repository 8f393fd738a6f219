/*
 * Drives one pooled enemy through spawn, movement, touch damage and removal. AssignPath places the
 * enemy on a waypoint path or on a ground row, and ActivateEnemy sets its health and speed and
 * marks it alive. Update then moves flying enemies from waypoint to waypoint, and ground enemies
 * in a straight line toward x = 240. It also turns fresh touches that hit the enemy's collider
 * into damage on Health. Health's no-health event leads to EnemyDead, then to the dying clip, then
 * to RemoveDeadEnemy, which parks the enemy until it is reused. Reaching the end of a path calls
 * PathCompleted instead, which reports the enemy as not killed. The FlyMenu class starts itself in
 * Start and ignores touches.
 */
using UnityEngine;

public enum EnemyDirection
{
	None,
	Left, 
	Right
}

public enum TypeOfEnemy
{
	Flying,
	Ground
}

public enum EnemyClass
{
	Alien1 = 0,
	Alien2 = 1,
	Ant = 2,
	AntMoon = 3,
	Crab = 4,
	Fly = 5,
	Spider = 6,
	Wasp = 7,
	FlyMenu = 8
}

public enum EnemyPlayerSide
{
	Player1Side,
	Player2Side  
}

public class Enemy : MonoBehaviour 
{
 	public float movementSpeed = 3f;
	public int scoreEnemy = 100;
	public int damagePerHit = 50;
	public TypeOfEnemy typeEnemy;
	public EnemyClass enemyClass;
	public tk2dAnimatedSprite animatedCharacter;
	public ParticleSystem beingHitParticleSystem;
	public ParticleSystem deathParticleSystem;
	public bool loopInPath = false;
	
	private EnemyDirection currentDirection;
	private EntityStates currentState;
	private EnemyPlayerSide enemyPlayerSide = EnemyPlayerSide.Player1Side;
	/// <summary>
	/// True while the enemy is parked or has finished; Update moves the enemy and tests touches
	/// only when this is false and isAlive is true.
	/// </summary>
	private bool endOfPath = true;
	/// <summary>
	/// Half-width of the square around a waypoint that counts as reached: within 2 units on both x
	/// and y.
	/// </summary>
	private float waypointDistance = 2f;
	private bool gameInPause;
	private bool enemyReadyToSpawn = false;
	private bool wasKilled = false;
	private bool isAlive = false;
	/// <summary>
	/// Index of the last waypoint (path length minus 1), used as the upper bound for
	/// currentWaypoint.
	/// </summary>
	private int wayPointCount;
	private int waveID;
	/// <summary>
	/// Offset from the target waypoint to the enemy, fixed when that waypoint is chosen;
	/// FollowWaypoints subtracts a share of it each frame.
	/// </summary>
	private Vector3 movementDirection = Vector3.zero;
	
	public WaypointsManager assignedPathWP;
	
	private Health healthEnemy;
	private Transform tr;
	private Camera theCamera;

	private int currentWaypoint;
	
	[HideInInspector]
	public int walkAnimation = 0;
	
	[HideInInspector]
	public int idleAnimation = 0;
	
	[HideInInspector]
	public int dyingAnimation = 0;
	
	/// <summary>
	/// Set while a looping path runs backwards, from the last waypoint toward 0.
	/// </summary>
	private bool endPathLoop;

	public bool GetEnemyAlive()
	{
		return isAlive;
	}
	
	public int GetWaveID()
	{
		return waveID;
	}

	public bool GetWasKilled()
	{
		return wasKilled;
	}
	
	public bool GetEnemyReadyToSpawn()
	{
		return enemyReadyToSpawn;
	}

	public void SetEnemyReadyToSpawn(bool theValue)
	{
		enemyReadyToSpawn = theValue;
	}
	
	private void SetGamePaused(bool theValue)
	{
		gameInPause = theValue;
	}
	
	
	private void Awake()
	{
		tr = transform;

		healthEnemy= GetComponent<Health>();
		
		// Clip IDs are looked up once here. Each class uses its walk clip for idle too, and all
		// classes share deadAnimation.
		switch(enemyClass)
		{
			case EnemyClass.Alien1:
			walkAnimation = animatedCharacter.GetClipIdByName("WalkAlien1");
			idleAnimation = animatedCharacter.GetClipIdByName("WalkAlien1");
			break;
			case EnemyClass.Alien2:
			walkAnimation = animatedCharacter.GetClipIdByName("WalkAlien2");
			idleAnimation = animatedCharacter.GetClipIdByName("WalkAlien2");
			break;
			case EnemyClass.Ant:
			walkAnimation = animatedCharacter.GetClipIdByName("WalkAnt");
			idleAnimation = animatedCharacter.GetClipIdByName("WalkAnt");
				break;
			case EnemyClass.AntMoon:
			walkAnimation = animatedCharacter.GetClipIdByName("WalkAntMoon");
			idleAnimation = animatedCharacter.GetClipIdByName("WalkAntMoon");
				break;
			case EnemyClass.Crab:
			walkAnimation = animatedCharacter.GetClipIdByName("WalkCrab");
			idleAnimation = animatedCharacter.GetClipIdByName("WalkCrab");
				break;
			case EnemyClass.Fly:
			walkAnimation = animatedCharacter.GetClipIdByName("WalkFly");
			idleAnimation = animatedCharacter.GetClipIdByName("WalkFly");
				break;
			case EnemyClass.Spider:
			walkAnimation = animatedCharacter.GetClipIdByName("WalkSpider");
			idleAnimation = animatedCharacter.GetClipIdByName("WalkSpider");
				break;
			case EnemyClass.Wasp:
			walkAnimation = animatedCharacter.GetClipIdByName("WalkWasp");
			idleAnimation = animatedCharacter.GetClipIdByName("WalkWasp");
				break;
			case EnemyClass.FlyMenu:
			walkAnimation = animatedCharacter.GetClipIdByName("WalkFly");
			idleAnimation = animatedCharacter.GetClipIdByName("WalkFly");
				break;
			default:
				break;
		}
		dyingAnimation = animatedCharacter.GetClipIdByName("deadAnimation");
		
	}
	
	private void Start()
	{	
		theCamera = tk2dCamera.inst.mainCamera;
		// These subscriptions are undone in OnDisable.
		RootManager.Instance.E_EventGamePaused += SetGamePaused;
		
		healthEnemy.E_EvntNoHealth += EnemyDead;
		beingHitParticleSystem.Stop();
		beingHitParticleSystem.Clear();
		
		deathParticleSystem.Stop();
		deathParticleSystem.Clear();
		
		currentState = EntityStates.Idle;
		ChangeAnimationState();
		
		currentWaypoint = 0;
		
		if (enemyClass == EnemyClass.FlyMenu)
		{
			wayPointCount = assignedPathWP.ReturnPathLength() - 1;
			tr.position = assignedPathWP.GetNextWaypointByID(0).position;
			// This offset is zero, because the enemy was just placed on waypoint 0. It stays still
			// until the first CheckDistance sees it inside the box and moves the target to
			// waypoint 1.
			movementDirection = tr.position - assignedPathWP.GetNextWaypointByID(currentWaypoint).position;
			wasKilled = false;
			endOfPath = false;
			isAlive = true;
			currentState = EntityStates.Walking;
			ChangeAnimationState();
		}
	}
	
	private void OnDisable()
	{
		RootManager.Instance.E_EventGamePaused -= SetGamePaused;
		healthEnemy.E_EvntNoHealth -= EnemyDead;
	}
	
	public void ChangeAnimationState()
	{		
		switch(currentState)
		{
			case EntityStates.Dead:
				animatedCharacter.Play(idleAnimation);		
			break;
			case EntityStates.Dying:
				animatedCharacter.Play(dyingAnimation);	
				// When this clip finishes, EndAnimationDying runs and parks the enemy.
				animatedCharacter.animationCompleteDelegate = EndAnimationDying;	
			break;
			case EntityStates.Idle:
				animatedCharacter.Stop();
			break;
			case EntityStates.Walking:
				animatedCharacter.Play(walkAnimation);
			break;
			default:
			break;
		}
	}
	
	public event EvntEnemyDead E_EvntEnemyDead;
	public delegate void EvntEnemyDead(int mywaveID, int score, bool killed, EnemyPlayerSide playerSide);

	public event EvntEnemyHitPicnic E_EvntEnemyHitPicnic;
	public delegate void EvntEnemyHitPicnic();
		
	private void EnableHitEffect(int _valueHit)
	{
		// Hits on a dying or parked enemy do nothing. The hit particles run for 0.15 s and are
		// stopped by name through Invoke.
		if (isAlive)
		{
			healthEnemy.RemoveHealth(_valueHit);
			beingHitParticleSystem.Clear();
			beingHitParticleSystem.Play();
			Invoke("DisableHitEffect", 0.15f);
		}
	}
	
	private void DisableHitEffect()
	{
		beingHitParticleSystem.Stop();
		beingHitParticleSystem.Clear();
	}
	
	private void EnableDeathEffect()
	{
		deathParticleSystem.Clear();
		deathParticleSystem.Play();
		Invoke("DisableDeathEffect", 0.6f);
	}
	
	private void DisableDeathEffect()
	{
		deathParticleSystem.Stop();
		deathParticleSystem.Clear();
	}
	
	private void EnemyDead()
	{
		// The isAlive check stops a second report. Listeners receive killed = true here, while
		// PathCompleted sends false.
		if (isAlive)
		{
			wasKilled = true;
			isAlive = false;
			currentState = EntityStates.Dying;
			ChangeAnimationState();
			EnableDeathEffect();
			if (E_EvntEnemyDead != null)
			{
				E_EvntEnemyDead(waveID, scoreEnemy, wasKilled, enemyPlayerSide);
			}
			if (enemyClass == EnemyClass.AntMoon)
			{
				// Only AntMoon and Crab deaths feed these global counters.
				RootManager.Instance.ants++;
			}
			if (enemyClass == EnemyClass.Crab)
			{
				RootManager.Instance.crabs++;
			}
		}
	}
	
	public void RemoveDeadEnemy()
	{
		// With endOfPath true and isAlive false, Update leaves the enemy alone until ActivateEnemy
		// runs again.
		isAlive = false;
		endOfPath = true;
		wasKilled = false;
		currentDirection = EnemyDirection.None;
		currentState = EntityStates.Idle;
		ChangeAnimationState();
		currentDirection = EnemyDirection.None;
		tr.position = new Vector3(0f, -4000, 0f);
	}
	
	private void EndAnimationDying(tk2dAnimatedSprite sprite, int clipId)
	{
		animatedCharacter.animationCompleteDelegate = null; //We need to clear the event here! 
		currentState = EntityStates.Idle;
		ChangeAnimationState();	
		RemoveDeadEnemy();
	}

	private void CheckDistance()
	{	
		// Box test against the target waypoint. Example: an enemy at (101, 50) with its target at
		// (100, 51) has dx = 1 and dy = -1, both within ±2, so the waypoint counts as reached.
		if (tr.position.x - assignedPathWP.GetNextWaypointByID(currentWaypoint).position.x > -waypointDistance)
		{
			if (tr.position.x - assignedPathWP.GetNextWaypointByID(currentWaypoint).position.x < waypointDistance)
			{
				if (tr.position.y - assignedPathWP.GetNextWaypointByID(currentWaypoint).position.y > -waypointDistance)
				{
					if(tr.position.y - assignedPathWP.GetNextWaypointByID(currentWaypoint).position.y < waypointDistance)
					{
						// Ping-pong order. With wayPointCount 3 the targets run
						// 0,1,2,3,3,2,1,0,0,1 and so on: each end repeats once because the clamp
						// leaves the index on the waypoint just reached.
						if (loopInPath)
						{
							if (endPathLoop)
							{
								currentWaypoint--;
							}
							else
							{
								currentWaypoint++;
							}
							if (currentWaypoint < 0 && endPathLoop)
							{
								currentWaypoint = 0;
								endPathLoop = false;
							}
							if (currentWaypoint > wayPointCount && !endPathLoop)
							{
								endPathLoop = true;
								currentWaypoint = wayPointCount;
							}
						}
						else
						{
							// On a one-way path, stepping past the last waypoint reports the path
							// as completed and parks the enemy, then resets the index to 0.
							currentWaypoint++;
							if(currentWaypoint > wayPointCount)
							{
								PathCompleted();
								currentWaypoint = 0;
							}
						}
						// A new offset is computed, so the per-frame step changes only when the
						// target changes.
						movementDirection = tr.position - assignedPathWP.GetNextWaypointByID(currentWaypoint).position;
					}
				}
			}
		}
	}
	
	void FollowWaypoints()
	{	
		// Step per frame is direction * speed * 0.25 * deltaTime; with speed 3 and a 100-unit gap,
		// the first frame at 60 fps moves about 1.25 units. A step that would pass the waypoint
		// stops on it, so a long step cannot jump over the box that CheckDistance looks for.
		Vector3 step = movementDirection * movementSpeed * 0.5f * Time.deltaTime * 0.5f;
		Vector3 toWaypoint = tr.position - assignedPathWP.GetNextWaypointByID(currentWaypoint).position;
		if (step.x * step.x + step.y * step.y > toWaypoint.x * toWaypoint.x + toWaypoint.y * toWaypoint.y)
		{
			step = toWaypoint;
		}
		tr.position -= step;
		Vector3 theposition = tr.position;
		// Depth follows height: z is set to y minus 40 after every step.
		theposition.z = tr.position.y - 40f;
		tr.position = theposition;
	}
	
	private void MoveEnemy()
	{
		Vector3 newposition = Vector3.zero;
		
		newposition.x = tr.position.x;
		newposition.y = tr.position.y;
		newposition.z = tr.position.z;
		
		switch(currentDirection)
		{
			case EnemyDirection.Left:
				newposition.x -= movementSpeed * Time.deltaTime;
				// A left-walker starts at 520 and a right-walker at -35; both stop at x = 240. The
				// step that would reach 240 is not applied, and the path ends instead. Example:
				// speed 12 at 60 fps moves 0.2 units a frame.
				if (newposition.x <= 240f)
				{
					PathCompleted();
				}
				else
				{
					tr.position = newposition;
				}
			break; 
			case EnemyDirection.Right:
				newposition.x += movementSpeed * Time.deltaTime;
				if (newposition.x >= 240f)
				{
					PathCompleted();
				}
				else
				{
					tr.position = newposition;
				}
			break;
			default:
				// With no direction the enemy is moved straight to the parking spot.
				tr.position = new Vector3(0, -4000f, 0);
			break;
		}
	}

	private void PathCompleted()
	{
		// Reports with killed = false, unlike EnemyDead, then raises E_EvntEnemyHitPicnic and
		// parks the enemy.
		wasKilled = false;
		endOfPath = true;
		isAlive = false;
		
		if (E_EvntEnemyDead != null)
		{
			E_EvntEnemyDead(waveID, scoreEnemy, wasKilled, enemyPlayerSide);
		}
		
		if(E_EvntEnemyHitPicnic != null)
		{
			E_EvntEnemyHitPicnic();
		}
		RemoveDeadEnemy();
	}
	
	void Update()
	{
		if (!gameInPause && !endOfPath && isAlive)
		{
			if (typeEnemy == TypeOfEnemy.Flying)
			{	
				FollowWaypoints();
				CheckDistance();
			}
			else
			{	
				MoveEnemy();
			}

			// The menu fly only moves; touches are never tested against it.
			if (enemyClass != EnemyClass.FlyMenu)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch (i);
					// Only touches that just began count; a touch in any other phase, such as a
					// finger resting on the screen, is passed over.
					if (touch.phase != TouchPhase.Began) 
					{
						continue;
					}

					Ray shootRayCharacter = theCamera.ScreenPointToRay (touch.position);

					RaycastHit shootHit;
					// First tests the ray against this enemy's own collider only.
					if (collider.Raycast (shootRayCharacter, out shootHit, 100000000.0f)) 
					{
						// The hit counts only if no collider lies closer along the ray. Stopping
						// 0.01 short keeps the enemy's own collider from being found as the
						// blocker.
						if (!Physics.Raycast (shootRayCharacter, shootHit.distance - 0.01f) ) 
						{	
							EnableHitEffect(damagePerHit);
							// One damaging touch per frame at most.
							break;
						} 
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true when number is not a multiple of divisor; with 4 and waveID 6 it returns true,
	/// with 8 it returns false.
	/// </summary>
	bool HasRemainder(int divisor, int number)
	{ 
		if ((number % divisor) == 0)
		{
			return false;
		}
		else
		{
			return true; 
		}
	}
	
	public void AssignPath(WaypointsManager newPath, int waveValue, int positionSpawn)
	{
		AssignPath(newPath, waveValue,  positionSpawn, EnemyDirection.None);
	}
	public void AssignPath(WaypointsManager newPath, int waveValue, int positionSpawn, EnemyDirection enemyDirection)
	{
		SetEnemyReadyToSpawn(false);
		waveID = waveValue;
		assignedPathWP = newPath;
		int randomPos;

		currentWaypoint = 0;
		Vector3 newrotation = Vector3.zero;
		
		
		newrotation.x = tr.eulerAngles.x;
		newrotation.y = tr.eulerAngles.y;
		newrotation.z = tr.eulerAngles.z;
		
		if (assignedPathWP != null)
		{
			wayPointCount = assignedPathWP.ReturnPathLength() - 1;
			// A path whose first waypoint lies at x ≥ 480 starts on the right: it walks left,
			// belongs to Player1Side and faces y = 0. Any other path starts on the left, belongs
			// to Player2Side and faces y = 180.
			if( assignedPathWP.GetNextWaypointByID(0).position.x >= 480f)
			{
				currentDirection = EnemyDirection.Left;
				enemyPlayerSide = EnemyPlayerSide.Player1Side;
				newrotation.y = 0f;
			}
			else
			{
				currentDirection = EnemyDirection.Right;
				enemyPlayerSide = EnemyPlayerSide.Player2Side;
				newrotation.y = 180f;
			}
			
			tr.position = assignedPathWP.GetNextWaypointByID(0).position;
			// A reused enemy starts its new path at rest, not with the last path's direction.
			movementDirection = Vector3.zero;
			tr.eulerAngles = newrotation;
		}
		else
		{	
			Vector3 newposition = Vector3.zero;
			
			// Rows 1 to 6 put y and z at 245 - 35 × (n - 1): row 1 gives 245, row 6 gives 70. Any
			// other value leaves both at 0.
			switch(positionSpawn)
			{
				case 1: 
					newposition.y = 245f;
					newposition.z = 245f;
				break;
				case 2: 
					newposition.y = 210f;
					newposition.z = 210f;
				break;
				case 3: 
					newposition.y = 175f;
					newposition.z = 175f;
				break;
				case 4: 
					newposition.y = 140f;
					newposition.z = 140f;
				break;
				case 5: 
					newposition.y = 105f;
					newposition.z = 105f;
				break;
				case 6: 
					newposition.y = 70f;
					newposition.z = 70f;
				break;
				default:
				break;
			}


			if (enemyDirection == EnemyDirection.None)
			{
				// Next(0, 2) returns 0 or 1, so each direction is equally likely.
				randomPos = RootManager.Instance.randomGenerator.Next(0, 2);
				switch (randomPos)
				{
					case 0:
						currentDirection = EnemyDirection.Right;
						enemyPlayerSide = EnemyPlayerSide.Player2Side;
					break;
					case 1:
						currentDirection = EnemyDirection.Left;
						enemyPlayerSide  = EnemyPlayerSide.Player1Side;
					break;
					default:
					break;
				}
			}
			else if (enemyDirection == EnemyDirection.Left)
			{
				currentDirection = EnemyDirection.Left;
				enemyPlayerSide = EnemyPlayerSide.Player1Side;
			}
			else
			{
				currentDirection = EnemyDirection.Right;
				enemyPlayerSide = EnemyPlayerSide.Player2Side;
			}

			switch(currentDirection)
			{
				case EnemyDirection.Left: 
					newposition.x = 520f; //new position.
					newrotation.y = 0f; //the right point for all enemies to look camera.
				break;
				case EnemyDirection.Right:
					newposition.x = -35f; //new position.
					newrotation.y = 180f; //the right point for all enemies to look camera.
				break;
				default:
					newposition.x = -40f; //new position.
				break;
			}
			tr.eulerAngles = newrotation;
			tr.position = newposition;
		}
	}

	#region public method
	
	public void ActivateEnemy()
	{
		int lowerLimitChangeSpeed;
		int upperLimitChangeSpeed;
		int newSpeed;
		
		switch (typeEnemy)
		{
			case TypeOfEnemy.Flying:
			{
				// Waves whose ID is not a multiple of 4 add 10 to the base health. Each such
				// activation adds 10 again, so a reused enemy's base keeps rising.
				if (HasRemainder(4, waveID))
				{
					healthEnemy.SetNewHealth(healthEnemy.health + 10);
				}
			}
			break;
			case TypeOfEnemy.Ground:
			{
				//then we set speed...
				lowerLimitChangeSpeed = 10;
				upperLimitChangeSpeed = 15;
				newSpeed = 0;
				
				if (HasRemainder(4, waveID))
				{
					// The upper bound of Next is exclusive. Waves that are not multiples of 4 get
					// a speed of 10–15, and multiples of 4 get 10–14.
					newSpeed = RootManager.Instance.randomGenerator.Next(lowerLimitChangeSpeed, upperLimitChangeSpeed + 1);
					healthEnemy.SetNewHealth(healthEnemy.health + 10);
				}
				else
				{
					newSpeed = RootManager.Instance.randomGenerator.Next(lowerLimitChangeSpeed, upperLimitChangeSpeed);
				}
				
				movementSpeed = newSpeed;
			}
			break;
			default:
			break;
		}
		
		// Copies the possibly raised base into current health and clears the dead flag before the
		// enemy goes live.
		healthEnemy.RestoreHealth();
		wasKilled = false;
		endOfPath = false;
		isAlive = true;
		SetEnemyReadyToSpawn(false);
		currentState = EntityStates.Walking;
		ChangeAnimationState();
	}
#endregion
}
