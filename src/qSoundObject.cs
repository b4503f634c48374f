/*
 * Plays one pooled clip on an AudioSource and reports back to qSoundManager by id when it ends or
 * pauses. AddSettings must run before Play, which reads the clip and manager set there.
 * Non-looping sounds schedule OnStop for the clip's remaining time, and Pause and Stop cancel that
 * schedule before notifying the manager.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class qSoundObject : MonoBehaviour {
	
	public AudioSource soundSource;
	private int soundID;
	private float soundVolume;
	private AudioClip soundClip;
	private qSoundManager soundManager;
	private Tweener tween;

    void Awake() {
        if (soundSource == null)
            soundSource = GetComponent<AudioSource>();
	}

	public void AddSettings(qSoundManager manager, int id, AudioClip sound, bool dontDestroy, bool loop, float pitch){
		soundManager = manager;
		soundID = id;
		soundClip = sound;
		soundSource.clip = sound;
		// Renames the GameObject so pooled objects show their clip in the hierarchy.
		name = "SoundObject " + sound.name;
		soundSource.loop = loop;
		soundSource.pitch = pitch;
        if (dontDestroy)
            DontDestroyOnLoad(gameObject);
	}
	
	public void Play(float fader, float volume){
		soundVolume = volume;
		if(fader > 0){
			soundSource.volume = 0;
			StartCoroutine(FadeIn(fader));
		}else{
			soundSource.volume = soundVolume;
		}
        // The wait is scaled by pitch: a 4 s clip resumed at 1 s with pitch 1.5 finishes after (4
        // - 1) / 1.5 = 2 s.
        if (!soundSource.loop)
            Invoke("OnStop", (soundClip.length - soundSource.time) / soundSource.pitch);
		soundSource.Play();
	}
	
	private IEnumerator FadeIn(float fader){
		while(soundSource.volume < soundVolume){
			yield return null;
			// Each frame adds soundVolume * deltaTime / fader, so the target is reached in about
			// fader seconds; Min caps it there so the loop ends.
			soundSource.volume = Mathf.Min(soundVolume, soundSource.volume + soundVolume * Time.deltaTime / fader);
		}
	}
	
	public void Pause(float fader){
        // Cancels the pending finish so a paused sound is not returned to the pool.
        CancelInvoke("OnStop");
		soundSource.Pause();
		OnPause();
	}

    public void Stop(float fader)
    {
        CancelInvoke("OnStop");
        soundSource.Stop();
        OnStop();
    }

    private void OnStop()
    {
        soundManager.OnFinishSound(soundID);
    }

	private void OnPause(){
		soundManager.OnPauseSound(soundID);
	}
}
