/*
 * Singleton holding the music and effect clips and two flags. EnableMusic starts or stops the
 * attached AudioSource, but only when the flag actually changes; Start loads that source with the
 * first music clip. Serialize writes both flags as JSON into serializedSettings and returns the
 * string. Unserialize reads them back and treats a missing field as true.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/Interaction/Button Sound")]
public class SoundControl : MonoBehaviour
{
	public AudioClip[] music;

    public AudioClip coinSound;
    public AudioClip expSound;
	public AudioClip buttonSound;
    public AudioClip buildSound;
	public bool enableMusic = false;
    public bool enableSounds = true;

	public static SoundControl instance;
    public string serializedSettings = string.Empty;

	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		audio.clip = music[0];
	}
	
	public static void EnableMusic(bool setTo)
	{
		// Because enableMusic starts false, the first EnableMusic(true) is the call that starts
		// playback.
		if(setTo == instance.enableMusic) return;

        instance.enableMusic=setTo;
		
		if(setTo)
		{
			instance.audio.Play();
		}
		else
		{
			instance.audio.Stop();
		}
	}
	
	public void PlaySound(AudioClip clip)
	{
		if (enableSounds)
			NGUITools.PlaySound(clip);
	}

    public static void Unserialize()
    {
        JSONObject serializedSettings = new JSONObject(instance.serializedSettings);

        if (serializedSettings.GetField("enableMusic") != null)
            EnableMusic(serializedSettings.GetField("enableMusic").b);
        else
            EnableMusic(true);

        if (serializedSettings.GetField("enableSounds") != null)
            instance.enableSounds = serializedSettings.GetField("enableSounds").b;
        else
            instance.enableSounds = true;
    }

    public static string Serialize()
    {
        JSONObject settings = new JSONObject(JSONObject.Type.OBJECT);
        settings.AddField("enableMusic", instance.enableMusic);
        settings.AddField("enableSounds", instance.enableSounds);
        instance.serializedSettings = settings.print();
        return instance.serializedSettings;
    }
}
