/*
 * Keeps a high-score list of fixed length in descending order: a new score is inserted, the list
 * is sorted, and the last entry is dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class ScoreTable{
	public int score;
	public string name = "player1";
}

public class ScoreTableManager {

	public List<ScoreTable> scoreTable = new List<ScoreTable>();

	public void InitScoreTable(){
		for (int i = 0; i < 5;i++){
			ScoreTable newScoreTable = new ScoreTable();
			// Seeds five entries scored 5, 10, 15, 20 and 25, all named player1.
			newScoreTable.score = 5 * (i+1);
			scoreTable.Add(newScoreTable);	
		}
	}

	public List<ScoreTable> GetTable(){
		return scoreTable;
	}
	

	public void UpdateScoreTable(int theScore, string theName, Action<bool> callback){

		ScoreTable newScore = new ScoreTable();
		newScore.score = theScore;
		newScore.name = theName;
		scoreTable.Add(newScore);
		SortScoreTable();
		// Example: adding 12 to 25, 20, 15, 10, 5 gives 25, 20, 15, 12, 10 once the 5 is dropped.
		scoreTable.RemoveAt(scoreTable.Count-1);
		callback(true);
		
	}

	public void SortScoreTable(){
		scoreTable.Sort((ScoreTable q1, ScoreTable q2) => q1.score.CompareTo(q2.score));
		scoreTable.Reverse();
	}

		private int FindMaxValue<T>(List<T> list, Converter<T, int> getValue)
	{

		
		int maxValue = int.MinValue;
		for (int i = 0; i < list.Count; i++)
		{ 
			T item = list[i];
			
			int value = getValue(item);
			if (value > maxValue)
				maxValue = value;
		}
		return maxValue;
	}

	public int GetHighestScore(){
		int maxValueScore = FindMaxValue(scoreTable, x => x.score);
		return maxValueScore;
	}

	/// <summary>
	/// The lowest entry, the one a new score must beat to enter the table.
	/// </summary>
	public int GetLowestScore(){
		// Negating the scores turns the minimum into a maximum: scores 5 to 25 give -5, which
		// becomes 5. On an empty list this returns int.MinValue.
		int minValueScore = -FindMaxValue(scoreTable, x => -x.score);
		return minValueScore;
	}
}
