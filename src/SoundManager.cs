/*
 * Plays named sound effects by one of two routes, chosen in Start by platform. On Android, every
 * listed file is preloaded into a BypassAudioSource keyed by its name. Elsewhere, each request
 * loads the wav from StreamingAssets and plays it on an idle AudioSource from a pool that grows as
 * needed. A GameSetting sound value of 0 mutes every request. Awake must fill audioFileList before
 * Start reads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AndroidAudioBypass;

public class SoundManager : Singleton<SoundManager>
{
	private AudioSource audioSource;

	void Awake()
	{
		// Names omit ".wav". Only these are preloaded on Android, so other names play nothing
		// there, while other platforms try to load any name.
		audioFileList = new List<string>()
		{"Achievement", "card_error-wav", "cardbacksite-wav", "draw_card1-wav", "draw_card3-wav",
			"main_menu_slide_in-wav", "main_menu_slide_out-wav", "new_deal-wav", "new_record",
			"place_card-wav", "undo", "victory-wav"};
	}

	// Use this for initialization
	void Start () 
	{
        if (Application.platform != RuntimePlatform.Android)
        {
            audioSource = gameObject.AddComponent <AudioSource>();
            sourceList = new List<AudioSource>();
        }
        else
        {
            cachedAudios = new Dictionary<string, AndroidAudioBypass.BypassAudioSource>();
            AndroidAudioBypass.BypassAudioManager audioManager = Singleton<AndroidAudioBypass.BypassAudioManager>.Instance;
            foreach (string audioFileName in audioFileList)
            {
                string filePath = "Sound/" + audioFileName + ".wav";
                AndroidAudioBypass.BypassAudioSource source = AndroidAudioBypass.BypassAudioSource.Create(filePath, audioManager);
                source.transform.parent = transform;
                cachedAudios[audioFileName] = source;
            }
        }

    }

    public void PlaySound(string audioFileName)
    {
        // Muting is checked on every call, so a setting change applies to the next sound.
        if (Singleton<GameSetting>.Instance.sound == 0)
        {
            return;
        }

        // Both routes need Start to have run, because cachedAudios and sourceList are created
        // there.
        if (Application.platform != RuntimePlatform.Android)
        {
            StartCoroutine(_PlaySound(audioFileName));
        }
        else if (cachedAudios.ContainsKey(audioFileName))
        {
            cachedAudios[audioFileName].Play();
        }
    }

	List<string> audioFileList;
	Dictionary<string, BypassAudioSource> cachedAudios;

    IEnumerator _PlaySound(string audioFileName)
    {
        string filePath = Application.streamingAssetsPath + "/Sound/" + audioFileName + ".wav";
        WWW www = new WWW("file://" + filePath);
        if (!www.isDone)
        {
            // Each play reads the file again before it can sound.
            yield return www;
        }

        AudioClip clip = www.GetAudioClip(threeD:false);

        lock (sourceList)
        {
            AudioSource targetSource = null;
            // Reuses the first source that is not playing. If all are busy, a new one is added and
            // kept, so the pool grows to the largest number of overlapping sounds.
            for (int i = 0; i < sourceList.Count; i++)
            {
                if (!sourceList[i].isPlaying)
                {
                    targetSource = sourceList[i];
                    break;
                }
            }

            if (targetSource == null)
            {
                targetSource = gameObject.AddComponent<AudioSource>();
                sourceList.Add(targetSource);
            }

            targetSource.PlayOneShot(clip, 1f);
        }
    }

	List<AudioSource> sourceList;

}
