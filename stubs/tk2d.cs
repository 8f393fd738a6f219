// Stand-in for the 2D sprite toolkit (tk2d): sprites picked by name from the names the scene gives
// them, clips that end after their length, and the sprite camera. Nothing is drawn.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public string[] spriteNames = new string[0];
	public int spriteId;

	public int GetSpriteIdByName(string name)
	{
		return Array.IndexOf(spriteNames, name);
	}
}

/// <summary>
/// A clip whose length is 0 loops; one with a length ends after it and calls
/// animationCompleteDelegate.
/// </summary>
public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public AnimationCompleteDelegate animationCompleteDelegate;
	public string[] clipNames = new string[0];
	public float[] clipLengths = new float[0];
	private int playingClip = -1;
	private float clipTime;

	public int GetClipIdByName(string name)
	{
		return Array.IndexOf(clipNames, name);
	}

	public void Play(int clipId)
	{
		playingClip = clipId;
		clipTime = 0f;
	}

	public void Stop()
	{
		playingClip = -1;
	}

	void Update()
	{
		if (playingClip < 0 || clipLengths[playingClip] <= 0f)
			return;
		clipTime += Time.deltaTime;
		if (clipTime >= clipLengths[playingClip])
		{
			int ended = playingClip;
			playingClip = -1;
			if (animationCompleteDelegate != null)
				animationCompleteDelegate(this, ended);
		}
	}
}

public class tk2dCamera : MonoBehaviour
{
	public static tk2dCamera inst;

	public Camera mainCamera { get { return GetComponent<Camera>(); } }

	void Awake()
	{
		inst = this;
	}
}
