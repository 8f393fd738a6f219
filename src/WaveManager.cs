using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the level's waves from one shared enemy pool. Each pooled enemy at index k owns the timer
/// spawnTimers[k], so the pool and timer lists must stay the same length and order.
/// </summary>
public class WaveManager : MonoBehaviour {	

	public event EvntSentEnemyDead E_EvntSentEnemyDead;
	public delegate void EvntSentEnemyDead(int score,bool isKilled,bool isPlayer1);

	public event EvntWaveLevelComplete E_EvntWaveLevelComplete;
	public delegate void EvntWaveLevelComplete();

    public event EvntWaveEnemyHitPicnic E_EvntWaveEnemyHitPicnic;
    public delegate void EvntWaveEnemyHitPicnic();

    public GameObject enemyGroupObj;

	public List<PathWaveData> pathList = new List<PathWaveData>();

	int selectedFreePathID = -1;
	
	private LoadWavesBase wavesObj;

	private List<TimerClass> spawnTimers = new List<TimerClass>();
	private List<GameObject> theEnemiesPool = new List<GameObject>();
	
	private int totalIntervalWaves;
    private int previousNumber;

    private bool gameInPause;

    private int _currentWave;

    [HideInInspector]
    public int currentWave { get { return _currentWave; } set { _currentWave = value; } }



    void Start () {

        // Inits the current wave number
        currentWave = 0;
		
		wavesObj = new LoadWavesBase();
        // Enemies are only pooled after the wave list loads successfully. On failure the pool
        // stays empty and launching a wave spawns nothing.
        wavesObj.InitWaveStats("WaveListLevel" + RootManager.Instance.currentLevelNumber, delegate(bool success)
        {
            if (success)
            {
                // Once the load has been done, we instantiate the enemies
                InstantiateAllEnemies();
            }
        });

        // Subscribes to the game pause and next wave events
        RootManager.Instance.E_EventGamePaused += PauseSpawnTimers;
        // Subscribed here and removed in OnDisable. Keep the two in step or the RootManager
        // singleton holds handlers for a destroyed manager.
        RootManager.Instance.E_EvntLoadNextWave += SpawnNextWave;
	}

    void OnDisable()
    {
        RootManager.Instance.E_EventGamePaused -= PauseSpawnTimers;
        RootManager.Instance.E_EvntLoadNextWave -= SpawnNextWave;

        // Destroys the timers and the enemies
        for (int i = 0; i < spawnTimers.Count; i++)
        {
            // Timers are stopped and unhooked before the pool is destroyed, so no pending timer
            // can fire SpawnEnemy on a destroyed object.
            spawnTimers[i].StartStopTimer(false, i, -1);
            spawnTimers[i].E_EvntTimerClassCompleted -= TimerEnded;
        }

        spawnTimers.Clear();

        ClearAllWaves();

        wavesObj = null;
    }

    void InstantiateAllEnemies()
    {
        // Init the enemies pool. Only is launched once on the game start
        int totalEnemies = 0;
        // Every wave counts as an interval wave. CheckIntervalFinishedWaves compares against this
        // total to decide when to restart the cycle.
        totalIntervalWaves = wavesObj.waveDataList.Count;

        Dictionary<string, int> prefabMaxQuantity = new Dictionary<string, int>();

        for (int a = 0; a < wavesObj.waveDataList.Count; a++)
        {
            int numberEnemies = 0;
            // Finds out the MAXIMUM number of enemies active at the same time
            for (int b = 0; b < wavesObj.waveDataList[a].listOfEnemiesPerPrefab.Count; b++)
            {

                // The pool size per prefab is the largest count any single wave needs, not the sum
                // over waves. For example, counts of 3 and 5 for one prefab give 5 instances.
                numberEnemies = wavesObj.waveDataList[a].listOfEnemiesPerPrefab[b];

                // The prefab in the first time is added to the enemies counter
                if (!prefabMaxQuantity.ContainsKey(wavesObj.waveDataList[a].prefabEnemiesNames[b]))
                    prefabMaxQuantity.Add(wavesObj.waveDataList[a].prefabEnemiesNames[b], numberEnemies);
                // The following times, we keep the larger amount as the number of enemies to instantiate
                else if (numberEnemies > prefabMaxQuantity[wavesObj.waveDataList[a].prefabEnemiesNames[b]])
                    prefabMaxQuantity[wavesObj.waveDataList[a].prefabEnemiesNames[b]] = numberEnemies;
            }
        }

        
        foreach (KeyValuePair<string, int> pair in prefabMaxQuantity)
        {
            int prefabTimes = pair.Value;
            for (int a = 0; a < prefabTimes; a++)
            {

                // Pooled enemies are parked at y 4000, out of view, until activated.
                GameObject enemyGO = Instantiate(Resources.Load("Prefabs/Enemies/" + pair.Key), new Vector3(0, 4000, 0), Quaternion.identity) as GameObject;

                enemyGO.transform.parent = enemyGroupObj.transform;
                // A null path with wave 0 and position 0 leaves the enemy idle until a wave
                // assigns it a real path.
                enemyGO.GetComponent<Enemy>().AssignPath(null, 0, 0);
                enemyGO.GetComponent<Enemy>().E_EvntEnemyDead += DecreaseEnemiesAlive;
                enemyGO.GetComponent<Enemy>().E_EvntEnemyHitPicnic += EnemyHitPicnic;

                theEnemiesPool.Add(enemyGO);

                totalEnemies++;
            }
        }

        // Finally we create the timers
        for (int a = 0; a < totalEnemies; a++)
        {
            // One timer per pooled enemy. spawnTimers[k] always times theEnemiesPool[k].
            TimerClass t = new TimerClass();
            t.E_EvntTimerClassCompleted += TimerEnded;
            spawnTimers.Add(t);
        }           
    }

    
    public void StartWaves()
    {
        LaunchWavesInterval();
    }

    private void PauseSpawnTimers(bool theValue)
    {
        gameInPause = theValue;
        for (int i = 0; i < spawnTimers.Count; i++)
        {
            spawnTimers[i].PauseTimer(theValue);
        }
    }

	public void SpawnNextWave()
	{
        DeletePreviousWave();
		
		// Once every wave has been launched, all waves are marked ready again, so the waves cycle
		// instead of ending.
		if(CheckIntervalFinishedWaves())
		{
            RestartWaves();
        }

        // Launches the wave
        LaunchWavesInterval();
	}

    public void RestartWave()
    {
        DeletePreviousWave();        

        // Marks the current wave ready again, so the next LaunchWavesInterval relaunches it.
        wavesObj.waveDataList[currentWave].waveReadyForLaunch = true;        
    }

    void DeletePreviousWave()
    {
        // Clears the last picked path so the first flying enemy of the next wave may take any
        // path.
        selectedFreePathID = -1;

        // Kills every enemies
        for (int a = 0; a < wavesObj.waveDataList.Count; a++)
        {
			wavesObj.waveDataList[a].enemiesAlive = 0;
			
		}

        for (int j = 0; j < spawnTimers.Count; j++)
        {
			// IDs of -1 stop the timers without any spawn. TimerEnded ignores -1 for both the
			// enemy and the timer.
			spawnTimers[j].StartStopTimer(false, -1, -1 );
		}

        for (int x = theEnemiesPool.Count - 1; x > -1; x--)
        {
            theEnemiesPool[x].GetComponent<Enemy>().RemoveDeadEnemy();
		}
		
	}

    // Removes all enemies from the scene
    void ClearAllWaves()
    {
        for(int i = theEnemiesPool.Count -1; i > -1; i--)
        {
            if(theEnemiesPool[i]!=null)
            {
                theEnemiesPool[i].GetComponent<Enemy>().E_EvntEnemyDead -= DecreaseEnemiesAlive;
                theEnemiesPool[i].GetComponent<Enemy>().E_EvntEnemyHitPicnic -= EnemyHitPicnic;
                GameObject.Destroy(theEnemiesPool[i]);
            }
        } 
        theEnemiesPool.Clear();
        // Also empties the wave list. Any call that indexes waveDataList afterwards finds no
        // waves.
        wavesObj.waveDataList.Clear();
    }

    /// <summary>
    /// A kill sends the score as positive and an escape sends it negated, both tagged with the
    /// enemy's side. When the wave's live counter reaches exactly 0, wave completion is reported.
    /// </summary>
    void DecreaseEnemiesAlive(int _valueWave, int score, bool killed, EnemyPlayerSide playerSide)
    {
        SoundManager.instance.PlaySound(RootManager.Instance.enemyDeadSnd);

        if (killed)
        {
            if (E_EvntSentEnemyDead != null)
            {
                if (playerSide == EnemyPlayerSide.Player1Side)
                    E_EvntSentEnemyDead(score, killed,true);
                else
                    E_EvntSentEnemyDead(score, killed,false);
            }
        }
        else
        {
            if (E_EvntSentEnemyDead != null)
            {
                if (playerSide == EnemyPlayerSide.Player1Side)
                    E_EvntSentEnemyDead(-score, killed,true);
                else
                    E_EvntSentEnemyDead(-score, killed,false);
            }
        }
        
        // _valueWave is the wave index given to AssignPath. It must still be valid in
        // waveDataList.
        wavesObj.waveDataList[_valueWave].enemiesAlive--;

        if (wavesObj.waveDataList[_valueWave].enemiesAlive == 0)
        {
            if (E_EvntWaveLevelComplete != null)
                E_EvntWaveLevelComplete();
        }
	}
    void EnemyHitPicnic()
    {
        if(E_EvntWaveEnemyHitPicnic != null)
            E_EvntWaveEnemyHitPicnic();
    }

    void RestartWaves()
	{
		for (int i = 0; i < wavesObj.waveDataList.Count; i++)
        {
			if(!wavesObj.waveDataList[i].waveReadyForLaunch)
				wavesObj.waveDataList[i].waveReadyForLaunch = true;
		}
	}

    bool CheckIntervalFinishedWaves()
	{
		int waveReady = 0;
		
		// Finds out if all the interval waves have been launched
		for (int i = 0; i < wavesObj.waveDataList.Count; i++)
        {		
			if(wavesObj.waveDataList[i].waveReadyForLaunch == false)
				waveReady++;
		}         
		
		// True only when no wave is still marked ready, meaning all waves have been launched.
		if(waveReady >= (totalIntervalWaves))
			return true;
		
		return false;
	}

	/// <summary>
	/// Picks a random path index that differs from the last pick. The loop keeps drawing while the
	/// drawn path's ID equals the remembered value; with a single path that path is taken again.
	/// </summary>
	int GetRandomPath()
    {
		int selectedPath = 0;

		do
        {
			selectedPath = UnityEngine.Random.Range(0, pathList.Count);
			// selectedFreePathID stores an index but is compared with pathID, so this works only
			// while each pathID equals its list index.
			if(selectedFreePathID != pathList[selectedPath].pathID && selectedPath < pathList.Count)
            {
				selectedFreePathID = selectedPath;
				return selectedPath;
			}
		}
        while(selectedFreePathID == pathList[selectedPath].pathID && pathList.Count > 1);

        return 0;
	}

    /// <summary>
    /// Right side uses odd path indices. Needs at least two paths, otherwise the loop never ends.
    /// </summary>
    int GetRandomPath2PlayersModeSideRight()
    {
        bool isOddPath = false;
        int selectedPath = 0;

        do
        {
            selectedPath = UnityEngine.Random.Range(0, pathList.Count);

            isOddPath = (selectedPath % 2) != 0;
            if (isOddPath)
            {
                return selectedPath;
            }            
        }
        while (!isOddPath);

        return 0;
    }

    /// <summary>
    /// Left side uses even path indices, including 0.
    /// </summary>
    int GetRandomPath2PlayersModeSideLeft()
    {
        bool isOddPath = true;
        int selectedPath = 0;

        do
        {
            selectedPath = UnityEngine.Random.Range(0, pathList.Count);

            isOddPath = (selectedPath % 2) != 0;            
            if (!isOddPath)
            {
                return selectedPath;
            }            
        }
        while (isOddPath);

        return 0;
    }

    private int ReturnNextPathID2PlayersModeLeft()
    {
        return pathList[GetRandomPath2PlayersModeSideLeft()].pathID;
    }

    private int ReturnNextPathID2PlayersModeRight()
    {
        return pathList[GetRandomPath2PlayersModeSideRight()].pathID;
    }

    private int ReturnNextPathID()
    {
        return pathList[GetRandomPath()].pathID;
    }

    

    /// <summary>
    /// Grid row in 1 to 6, never the same as the previous call. Range's upper bound of 7 is
    /// exclusive.
    /// </summary>
    int GetRandomPositionToSpawn()
    {
        int randomPosition = 1;
        do
        {
            randomPosition = UnityEngine.Random.Range(1, 7);

            if (previousNumber != randomPosition)
            {
                previousNumber = randomPosition;
                return randomPosition;
            }
        }
        while (previousNumber == randomPosition);

        return 1;
    }
	
    /// <summary>
    /// Joins the enemies with the timers
    /// Tries to launch every wave prepared in wav object
    /// The idea is to launch the wave if it's available at the wav object and attach each timer to each enemie
    /// The timer will trigger an event when the time is out where the enemy will start moving and animating.
    /// </summary>
    void LaunchWavesInterval()
	{
        bool isSideLeft = false;

        // Look for every wave in the list 
		for (int j = 0; j < wavesObj.waveDataList.Count; j++)
        {
			
			// Launches only the first ready wave, then returns. Each call starts at most one wave.
			if(wavesObj.waveDataList[j].waveReadyForLaunch)
            {
                int enemyOrderIndex = 0;
                int enemyCountsTotal = 0;

                // We add all the enemies in this wave together in order to know the total amount
                for (int x = 0; x < wavesObj.waveDataList[j].listOfEnemiesPerPrefab.Count; x++)
                {
                    enemyCountsTotal += wavesObj.waveDataList[j].listOfEnemiesPerPrefab[x];
                    // The live counter starts at the wave's total enemy count.
                    // DecreaseEnemiesAlive counts it down to 0.
                    wavesObj.waveDataList[j].enemiesAlive = enemyCountsTotal;

                }
                // Launches all the enemies with the same class	
                for (int i = 0; i <  wavesObj.waveDataList[j].listOfEnemiesPerPrefab.Count; i++)
                {
                    int numberEnemies = wavesObj.waveDataList[j].listOfEnemiesPerPrefab[i];

                    // We look for all the enemies in the Pool with the same class inside this iteration                  
                    for (int k = 0; k < theEnemiesPool.Count; k++)
                    {
                        // If the enemy has class A and the enemy pool also has class A
                        if (theEnemiesPool[k].GetComponent<Enemy>().enemyClass == wavesObj.waveDataList[j].listTypeOfEnemy[i] && theEnemiesPool[k].GetComponent<Enemy>().GetEnemyAlive() == false && numberEnemies > 0 && theEnemiesPool[k].GetComponent<Enemy>().GetEnemyReadyToSpawn() == false)
                        {

                            if (RootManager.Instance.is2PlayersMode)
                            {
                                // In two-player mode an enemy's side follows the parity of its
                                // pool index, odd to the left and even to the right.
                                isSideLeft = (k % 2) != 0;
                                if (theEnemiesPool[k].GetComponent<Enemy>().typeEnemy == TypeOfEnemy.Flying)
                                {
                                    int _pathIDLeft = ReturnNextPathID2PlayersModeLeft();
                                    int _pathIDRight = ReturnNextPathID2PlayersModeRight();

                                    // We assign the wave Paths to the enemy objects - this also makes the object move (the movement is inside the class Enemy)
                                    if (isSideLeft)
                                        theEnemiesPool[k].GetComponent<Enemy>().AssignPath(pathList[_pathIDLeft].PathWaypoints, j, 0);
                                    else
                                        theEnemiesPool[k].GetComponent<Enemy>().AssignPath(pathList[_pathIDRight].PathWaypoints, j, 0);

                                }
                                else
                                {
                                    // We look for a free horizontal position inside the grid to place the enemy
                                    if (isSideLeft)
                                        theEnemiesPool[k].GetComponent<Enemy>().AssignPath(null, j, GetRandomPositionToSpawn(), EnemyDirection.Left);
                                    else
                                        theEnemiesPool[k].GetComponent<Enemy>().AssignPath(null, j, GetRandomPositionToSpawn(), EnemyDirection.Right);
                                }

                                
                            }
                            else
                            {
                                if (theEnemiesPool[k].GetComponent<Enemy>().typeEnemy == TypeOfEnemy.Flying)
                                {
                                    int _pathID = ReturnNextPathID();

                                    // We assign the wave Paths to the enemy objects - this also makes the object move (the movement is inside the class Enemy)
                                    theEnemiesPool[k].GetComponent<Enemy>().AssignPath(pathList[_pathID].PathWaypoints, j, 0);
                                }
                                else
                                {
                                    // We look for a free horizontal position inside the grid to place the enemy
                                    theEnemiesPool[k].GetComponent<Enemy>().AssignPath(null, j, GetRandomPositionToSpawn());
                                }
                            }
                           
                            // Marked ready here so the same enemy is not picked again for this
                            // wave before it spawns.
                            theEnemiesPool[k].GetComponent<Enemy>().SetEnemyReadyToSpawn(true);

                            // The timer starts, from the very first to the last in waves. It uses a multiplier called enemyOrderIndex to increase the time of each wave -->> waitingT * enemyOrderIndex
                            spawnTimers[k].waitingTime = wavesObj.waveDataList[j].delayBetweenEnemies * enemyOrderIndex;
                            // Both IDs are k, so when the timer fires it spawns pool enemy k and
                            // stops timer k.
                            spawnTimers[k].StartStopTimer(true, k, k);
                            enemyOrderIndex++;

                            // We decrease the counter. So once it reaches 0, we stop the searching
                            numberEnemies--;
                        }
                    }
                    
                }
                // Once the wave has been launched, we set it to FALSE to not launching anymore
				currentWave = j;
				wavesObj.waveDataList[currentWave].waveReadyForLaunch = false;
				return;
			}	
		}
	}

    void TimerEnded ( int theID, int theObjectID)
	{
		// The enemy starts moving
		if(theObjectID != -1)
        {
			SpawnEnemy(theObjectID);
		}

        if(theID != -1)
        {
			// Stop the timer
			spawnTimers[theID].StartStopTimer (false, -1, -1);
		}
	}

    void SpawnEnemy(int index)
    {
        // One spawn in four plays the extra sound.
        int sound = UnityEngine.Random.Range(0, 4);
        if (sound == 2)
        {
            SoundManager.instance.PlaySound(RootManager.Instance.jelouSnd);
        }

        theEnemiesPool[index].GetComponent<Enemy>().ActivateEnemy();      
    }

    void Update()
    {
        // Updates every spawn timer while the game is not paused
        if(gameInPause)
            return;

        // While paused the timers are neither updated nor able to fire.
        for(int i = 0; i < spawnTimers.Count; i++)
        {
			spawnTimers[i].UpdateTimer();
		}
	}
}
