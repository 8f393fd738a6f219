/*
 * Owns one AudioSource per registered clip, each on its own GameObject that is kept across scene
 * loads and looked up by clip name. soundsActive gates the PlaySound calls and musicActive gates
 * the PlayMusic calls. Every lookup indexes the dictionary directly, so a clip must go through
 * LoadSound before it is played, stopped or faded. FadeAudio ramps a source's volume over time and
 * can stop or remove the source at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public enum Fade{ In, Out };

public class SoundManager : MonoBehaviour
{
	private Dictionary<string, AudioSource> m_audio_player = new Dictionary<string, AudioSource>();

	private float volume = 1.0f;
	public bool soundsActive = true;
	public bool musicActive = true;
	public static SoundManager instance = null;
	
	void Awake () {
		m_audio_player.Clear();
		instance = this;
	}

	public float GetVolume(){
		return volume;
	}

	public void Volume(float _value){
		volume = _value;
	}

	public void ChangeVolume(float _value, AudioClip audio){
		m_audio_player[audio.name].volume = _value;
	}

	public bool IsAudioPlaying (AudioClip _audio){
		return m_audio_player[_audio.name].isPlaying;
	}

	public void PlaySound(AudioClip _audio){
		if (soundsActive){
			m_audio_player[_audio.name].Play();
		}
	}
	public void PlaySound(AudioClip _audio, float _volume){
		if (soundsActive){
			m_audio_player[_audio.name].volume = _volume;
			m_audio_player[_audio.name].Play(); 
		}
	}

	public void PlayMusic(AudioClip _audio){
		if (musicActive){
			m_audio_player[_audio.name].Play();
		}
	}

	public void PlayMusic(AudioClip _audio, float _volume){
		if (musicActive){
			m_audio_player[_audio.name].volume = _volume;
			m_audio_player[_audio.name].Play();
		}
	}
	
	public void LoadSound(AudioClip clip, float volume, bool repeat)
	{
		// A second registration under the same name is ignored, so the first volume and loop
		// setting stay.
		if(!m_audio_player.ContainsKey(clip.name))
		{
			AudioSource mAudio;
			GameObject gameObject = new GameObject(string.Format("Audio2D_{0}", clip.name));
			gameObject.transform.position = Vector3.zero;
			mAudio = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
			mAudio.playOnAwake = false;
			mAudio.volume = volume;
			mAudio.pitch = 1.0f;
			mAudio.clip = clip;
			mAudio.loop = repeat;
			mAudio.Stop();
			DontDestroyOnLoad(gameObject);
			m_audio_player.Add(clip.name,mAudio);
		}
	}

	public void StopSound(AudioClip _audio){
		m_audio_player[_audio.name].Stop();
	}

	public void StopAndDestroySound(AudioClip _audio, bool destroyGO){
		m_audio_player[_audio.name].Stop();
		if (destroyGO){
			// The GameObject is found by the name that LoadSound gave it.
			GameObject GO = GameObject.Find(string.Format("Audio2D_{0}", m_audio_player[_audio.name].clip.name));
			Destroy(GO);
		}
		m_audio_player[_audio.name].clip = null;
		// The key is removed, so LoadSound can register the clip again.
		m_audio_player.Remove(_audio.name);
	}
	/// <summary>
	/// Pasa el audio al método FadeAudio
	/// </summary>
	public void StopAllMusic(){
		// Backwards, since a sound that is not playing is removed at once.
		for (int i = m_audio_player.Count - 1; i >= 0; i--)
		{
			// Covers every loaded clip, not just music: playing ones fade out over 1 second and
			// are removed afterwards, and silent ones are removed at once.
			var selectedaudio = m_audio_player[m_audio_player.Keys.ElementAt(i)].audio;
			if (selectedaudio.isPlaying){
				StartCoroutine(FadeAudio(1.0f,selectedaudio.clip,selectedaudio.volume,true, Fade.Out));
			}else{
				StopAndDestroySound(selectedaudio.clip, true);
			}
		}
	}

	public IEnumerator FadeAudio(float timer, AudioClip _audio, float _volume, bool destroySound, Fade fadetype)
	{
		float start = fadetype == Fade.In ? 0 : _volume;
		float end = fadetype == Fade.In ? _volume : 0;
		float i = 0.0f;
		// Each frame, i rises by the elapsed time divided by timer, so the ramp ends after about
		// timer seconds; with timer 2 at 60 frames per second that is about 120 frames.
		float step = 1.0f / timer;
		while (i < 1.0f)
		{
			i += step * Time.deltaTime;
			m_audio_player[_audio.name].volume = Mathf.Lerp(start, end, i);
			// Waits one frame per step.
			yield return 0;
		}
		// A fade-in leaves the source playing at the target volume.
		if (fadetype == Fade.Out){
			if (destroySound){
				StopAndDestroySound(_audio, destroySound);
			}else{ 
				StopSound(_audio);
			}
		}

		}




}
