/*
 * Loads wave definitions from a JSON text asset into WaveData records ordered by wave number.
 * InitWaveStats clears the list, decodes MainWave, and reads each entry's WaveStats: the wave
 * number, the delay, the prefab names with their EnemyClass, and the enemy total for each prefab.
 * The callback reports false when the asset is missing, and true after parsing.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Xml.Serialization;

public class WaveData
{
	public List<string> prefabEnemiesNames = new List<string>();
	public List<int> listOfEnemiesPerPrefab = new List<int>();
	public List<EnemyClass> listTypeOfEnemy = new List<EnemyClass>();
	public float delayBetweenEnemies;
    public bool waveReadyForLaunch = true;
	public short waveNumber;
    public int enemiesAlive;
}

public class LoadWavesBase 
{
	public List<WaveData> waveDataList = new List<WaveData>();

	public void InitWaveStats(string statsFileName, Action<bool> callback)
	{
		waveDataList.Clear();
		
		TextAsset text = Resources.Load("GameTextAssets/Waves/" + statsFileName, typeof(TextAsset)) as TextAsset;
		
		if (text == null)
		{
			callback(false);
			Debug.LogError("Could not find stats file for level in Resources GameAssets/Waves folder: " + statsFileName);
			return;
		}
		
		string json = text.text;
		Hashtable levelsHashtable = (Hashtable)MiniJSON.jsonDecode(json);


		Hashtable MainWave = (Hashtable)levelsHashtable["MainWave"];

		foreach(DictionaryEntry wave in MainWave)
		{
			WaveData wv = new WaveData();
			
			Hashtable waveStats = (Hashtable)((Hashtable)wave.Value)["WaveStats"];
			
			wv.waveNumber = short.Parse(waveStats["WaveNumber"].ToString());
			wv.delayBetweenEnemies = float.Parse(waveStats["delayBetweenEnemies"].ToString());
			
			ArrayList prefabArray = (ArrayList)waveStats["PrefabEnemiesNames"];
			for(int i = 0; i < prefabArray.Count; i++)
			{
				Hashtable itemCatalog = (Hashtable)prefabArray[i];
				wv.prefabEnemiesNames.Add(itemCatalog["PrefabName"].ToString());
				// Enum.Parse needs the exact name of an EnemyClass member, such as "Crab"; an
				// unknown name throws.
				wv.listTypeOfEnemy.Add((EnemyClass)Enum.Parse(typeof(EnemyClass), itemCatalog["EnemyClass"].ToString()));
			}
			
			ArrayList enemiesPrefabArray = (ArrayList)waveStats["ListEnemiesPrefab"];
			for(int i = 0; i < enemiesPrefabArray.Count; i++)
			{
				Hashtable itemCatalog2 = (Hashtable)enemiesPrefabArray[i];
				// Totals are appended in array order, just as the prefab names are appended above.
				wv.listOfEnemiesPerPrefab.Add(int.Parse(itemCatalog2["TotalEnemies"].ToString()));
			}
			waveDataList.Add(wv);
		}
		// Hashtable enumeration order is unspecified, so the list is sorted by waveNumber; waves
		// read as 3, 1, 2 come out as 1, 2, 3.
		waveDataList.Sort((WaveData q1, WaveData q2) => {return q1.waveNumber.CompareTo(q2.waveNumber);});
		callback(true);
	}
}
