using UnityEngine;

/// <summary>
/// Counts scaled time from zero once started; its owner calls UpdateTimer once a frame. When
/// waitingTime is reached it raises E_EvntTimerClassCompleted with the two ids it was started with,
/// on every update until its owner stops it.
/// </summary>
public class TimerClass
{
	public float waitingTime;

	public event EvntTimerClassCompleted E_EvntTimerClassCompleted;
	public delegate void EvntTimerClassCompleted(int theID, int theObjectID);

	private float elapsedTime;
	private bool isRunning;
	private bool isPaused;
	private int timerID = -1;
	private int objectID = -1;

	public void StartStopTimer(bool start, int theID, int theObjectID)
	{
		isRunning = start;
		elapsedTime = 0f;
		timerID = theID;
		objectID = theObjectID;
	}

	public void PauseTimer(bool pause)
	{
		isPaused = pause;
	}

	public void UpdateTimer()
	{
		if (!isRunning || isPaused)
			return;

		elapsedTime += Time.deltaTime;
		if (elapsedTime >= waitingTime && E_EvntTimerClassCompleted != null)
		{
			E_EvntTimerClassCompleted(timerID, objectID);
		}
	}
}
