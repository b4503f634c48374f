/*
 * Plays named sounds through reusable copies of the soundObject prefab, each driven by its
 * qSoundObject. Play picks a random clip from the named set in soundList, reuses a pooled object
 * built for the same name and clip index or instantiates one, and adds it to the enabled list.
 * OnFinishSound and OnPauseSound, keyed by the instance id given to AddSettings, move an entry to
 * the pool or to the paused list, and UnPause moves it back. Static methods reach state through
 * the instance that last ran Awake.
 */
using UnityEngine;
using System.Collections.Generic;
	
public class qSoundManager : MonoBehaviour {
	
	/// <summary>
	/// One named sound: the set of clips Play chooses from at random.
	/// </summary>
	[System.Serializable]
	public class SoundClass{
		public string name;
		public AudioClip[] clips;
	}
	[System.Serializable]
	public class SoundObjectClass{
		public string name;
		public GameObject go;
		public qSoundObject script;
		public int id;
		public int selectClip;
	}
	public bool DontDestroyThis = false;
	public bool DontDestroySoundObjects = false;
	public GameObject soundObject;
	/// <summary>
	/// Parent for finished objects waiting in the pool; set to the manager's own GameObject.
	/// </summary>
	private static GameObject root;
	[Range(0, 1)]
	public float globalVolume = 1;
	public List<SoundClass> soundList = new List<SoundClass>();
	/// <summary>
	/// Each tracked object sits in this list while playing, in the pool once finished and in the
	/// pause list once paused.
	/// </summary>
	private List<SoundObjectClass> soundObjectEnable = new List<SoundObjectClass>();
	private List<SoundObjectClass> soundObjectPool = new List<SoundObjectClass>();
	private List<SoundObjectClass> soundObjectPause = new List<SoundObjectClass>();
	private static qSoundManager instance;

    void Awake()
    {
        instance = this;
        // Either flag keeps the manager across scene loads, and pooled objects parked under it
        // survive with it.
        if (DontDestroyThis || DontDestroySoundObjects)
            DontDestroyOnLoad(gameObject);
        root = gameObject;
        SetGlobalVolume(globalVolume);
    }

    #region Public methods
    public static void AddSoundList(string soundName, AudioClip sound)
    {
        AddSoundList(soundName, new AudioClip[1] { sound });
    }

    public static void AddSoundList(string soundName, AudioClip[] sounds)
    {
        // A duplicate name is rejected with a warning and the existing clips stay.
        SoundClass sc = instance.GetSoundClass(soundName);
        if (sc != null)
        {
            Debug.LogWarning("The element with name '" + soundName + "' exists");
            return;
        }
        sc = new SoundClass();
        sc.name = soundName;
        sc.clips = sounds;
        instance.soundList.Add(sc);
    }

    public static void Play(string soundName, bool loop)
    {
        Play(soundName, 0, 1, loop);
    }

    public static void Play(string soundName, Vector3 position)
    {
        Play(soundName, 0, 1, false, 1, position);
    }

    public static void Play(string soundName, Transform parent)
    {
        Play(soundName, 0, 1, false, 1, Vector3.zero, parent);
    }

    public static void Play(string soundName, float fade = 0f, float volume = 1.0f, bool loop = false, float pitch = 1.0f, Vector3 position = default(Vector3), Transform parent = null)
    {
        SoundClass sc = instance.GetSoundClass(soundName);
        if (sc == null)
        {
            Debug.LogWarning("'" + soundName + "'such element not found");
            return;
        }
        // The integer overload excludes the maximum, so three clips give an index of 0, 1 or 2.
        int selectClip = Random.Range(0, sc.clips.Length);
        // Reuse requires the same name and clip index, yet AddSettings runs again because loop and
        // pitch may differ per call.
        SoundObjectClass soc = instance.GetPoolObject(soundName, selectClip);
        if (soc == null)
        {
            soc = new SoundObjectClass();
            GameObject go = (GameObject)Instantiate(instance.soundObject);
            soc.go = go;
            soc.script = go.GetComponent<qSoundObject>();
            soc.name = soundName;
            soc.id = go.GetInstanceID();
            soc.selectClip = selectClip;
            soc.script.AddSettings(instance, soc.id, sc.clips[selectClip], instance.DontDestroySoundObjects, loop, pitch);
        }
        else
        {
            soc.script.AddSettings(instance, soc.id, sc.clips[selectClip], instance.DontDestroySoundObjects, loop, pitch);
            soc.go.SetActive(true);
        }
        // A null parent leaves the object unparented, so position becomes a world position; with a
        // parent it is an offset from that parent.
        soc.go.transform.parent = parent;
        soc.go.transform.localPosition = position;
        // Both new and reused objects join the enabled list; Pause and Stop leave them there.
        instance.soundObjectEnable.Add(soc);
        soc.script.Play(fade, volume);
    }

    public static void Pause(string soundName, float fade = 0f)
    {
        // Acts on the oldest enabled entry with this name; the entry stays listed until
        // OnPauseSound receives its id.
        SoundObjectClass soc = instance.GetEnableSoundObject(soundName, false);
        if (soc != null)
            soc.script.Pause(fade);
    }

    public static void UnPause(string soundName, float fade = 0f, float volume = 1.0f)
    {
        SoundObjectClass soc = instance.GetPauseSoundObject(soundName, true);
        if (soc != null)
        {
            soc.script.Play(fade, volume);
            instance.soundObjectEnable.Add(soc);
        }
    }

    public static void Stop(string soundName, float fade = 0f)
    {
        SoundObjectClass soc = instance.GetEnableSoundObject(soundName, false);
        if (soc != null)
            soc.script.Stop(fade);
    }

    public void OnFinishSound(int id)
    {
        // Removes the entry with this id from the enabled list before pooling it.
        SoundObjectClass soc = GetEnableSoundObject(id, true);
        
            instance.soundObjectPool.Add(soc);
        // Parking the object under the manager and deactivating it keeps it ready for
        // GetPoolObject to hand out again.
        soc.go.transform.parent = root.transform;
        soc.go.transform.localPosition = Vector3.zero;
        soc.go.SetActive(false);
    }

    public void OnPauseSound(int id)
    {
        // Moving the entry to the pause list is what lets UnPause find it by name.
        SoundObjectClass soc = GetEnableSoundObject(id, true);
        
            instance.soundObjectPause.Add(soc);
    }
    #endregion

    #region Global volume of sound
    public static void SetGlobalVolume(float volume)
    {
        // The listener volume is global; the Range attribute limits only inspector edits, not this
        // argument.
        AudioListener.volume = volume;
        instance.globalVolume = volume;
    }

    public static float GetGlobalVolume()
    {
        return AudioListener.volume;
    }
    #endregion

    #region Private methods
    private SoundClass GetSoundClass(string soundName)
    {
        for (int i = 0; i < soundList.Count; i++)
        {
            if (soundList[i].name == soundName)
                return soundList[i];
        }
        return null;
    }

    private SoundObjectClass GetPoolObject(string soundName, int selectClip)
    {
        for (int i = 0; i < soundObjectPool.Count; i++)
        {
            if (soundObjectPool[i].name == soundName && soundObjectPool[i].selectClip == selectClip)
            {
                SoundObjectClass soc = soundObjectPool[i];
                // Removing the match keeps one pooled object from being handed out twice.
                soundObjectPool.RemoveAt(i);
                return soc;
            }
        }
        return null;
    }

    private SoundObjectClass GetEnableSoundObject(int id, bool isRemove)
    {
        for (int i = 0; i < soundObjectEnable.Count; i++)
        {
            if (soundObjectEnable[i].id == id)
            {
                SoundObjectClass soc = soundObjectEnable[i];
                if (isRemove)
                    soundObjectEnable.RemoveAt(i);
                return soc;
            }
        }
        return null;
    }

    private SoundObjectClass GetEnableSoundObject(string soundName, bool isRemove)
    {
        // A sound destroyed with its parent leaves the list.
        soundObjectEnable.RemoveAll(s => s.go == null);
        for (int i = 0; i < soundObjectEnable.Count; i++)
        {
            if (soundObjectEnable[i].name == soundName)
            {
                SoundObjectClass soc = soundObjectEnable[i];
                if (isRemove)
                    soundObjectEnable.RemoveAt(i);
                return soc;
            }
        }
        return null;
    }

    private SoundObjectClass GetPauseSoundObject(string soundName, bool isRemove)
    {
        // Drops entries whose GameObject has been destroyed, as the enabled-list lookup does.
        soundObjectPause.RemoveAll(s => s.go == null);
        for (int i = 0; i < soundObjectPause.Count; i++)
        {
            if (soundObjectPause[i].name == soundName)
            {
                SoundObjectClass soc = soundObjectPause[i];
                if (isRemove)
                    soundObjectPause.RemoveAt(i);
                return soc;
            }
        }
        return null;
    }

    #endregion

}
