/*
 * Loads the saved master volume into the AudioListener at Start, then polls keys every frame. Held
 * up/down keys nudge the volume, the mute key toggles between zero and the last volume, and the
 * music key toggles the Music object's AudioSource. Any volume change is clamped to 0..1, applied
 * to the listener, saved to PlayerPrefs and reflected in AmbientMuted. Each action also shows a
 * short note through GUI_Driver when one exists.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class AudioControl : MonoBehaviour 
{
	#region Class Variables
	[Tooltip("Controls the Master Audio Listener volume (0~1)")]
	[Range(0, 1)]
	public float MasterVolume = 1.0f;
	[Tooltip("Indicates when the Master Audio Listener volume is muted (MasterVolume <= 0).")]
	public bool AmbientMuted;
	[Tooltip("Controls the adjustment increments for increasing/decreasing (-/+) the Master Audio Listener volume")]
	[Range(0, 1)]
	public float VolumeStep = 0.05f;
	public bool MusicMuted;
	public KeyCode VolumeUp;
	public KeyCode VolumeDn;
	public KeyCode VolumeMute;
	public KeyCode VolumeMusic;
	public GameObject Music;
	public float Divisor = 10f;
	private bool VolumeChanged;
	private float LastMasterVolume = 1f;
	#endregion

	#region Start / Update
	void Start()
	{
		LoadSetting();
		// LoadSetting must run first so MasterVolume and the mute restore value start from the
		// saved volume rather than the field default.
		MasterVolume = AudioListener.volume;
		LastMasterVolume = AudioListener.volume;
	}

	void Update()
	{
		if (Input.GetKey(VolumeUp))
		{
			// GetKey is true on every frame the key is held, so with the defaults the volume
			// changes by 0.05 / 10 = 0.005 per frame, about 0.3 per second at 60 fps.
			MasterVolume += VolumeStep / Divisor;
			DisplayMessage("Volume Increased!");
			VolumeChanged = true;
		}
		if (Input.GetKey(VolumeDn))
		{
			MasterVolume -= VolumeStep / Divisor;
			DisplayMessage("Volume Decreased!");
			VolumeChanged = true;
		}
		if (Input.GetKeyUp(VolumeMute))
		{
			if (MasterVolume > 0f)
			{
				// Remembers the volume before muting so the next press restores it; pressing mute
				// at volume 0 restores this value, which starts as the loaded volume.
				LastMasterVolume = MasterVolume;
				MasterVolume = 0f;
				DisplayMessage("All Sounds Disabled!");
			}
			else
			{
				MasterVolume = LastMasterVolume;
				DisplayMessage("All Sounds Enabled!");
			}
			VolumeChanged = true;
		}
		if (Input.GetKeyUp(VolumeMusic))
		{
			// Any music volume of 0.5 or above counts as on and is set to 0; anything lower is set
			// to full volume 1.
			if (Music.GetComponent<AudioSource>().volume >= 0.5f)
			{
				Music.GetComponent<AudioSource>().volume = 0f;
				MusicMuted = true;
				DisplayMessage("Music Disabled!");
			}
			else
			{
				Music.GetComponent<AudioSource>().volume = 1f;
				MusicMuted = false;
				DisplayMessage("Music Enabled!");
			}
		}


		if (VolumeChanged)
		{
			MasterVolume = Mathf.Clamp(MasterVolume, 0, 1);
			// Saving only when the listener value actually differs avoids rewriting PlayerPrefs
			// when a clamped step leaves the volume unchanged, such as holding the up key at 1.
			if (AudioListener.volume != MasterVolume)
			{
				AudioListener.volume = MasterVolume;
				SaveSetting();
			}
			AmbientMuted = (AudioListener.volume <= 0);
			VolumeChanged = false;
		}
	}
	#endregion

	#region Manual Functions
	public static void LoadSetting()
	{
		if (PlayerPrefs.HasKey("MasterVolume"))
		{
			AudioListener.volume = PlayerPrefs.GetFloat("MasterVolume");
			Debug.Log(string.Format("MasterVolume Loaded @ {0}", AudioListener.volume));
		}
	}

	public static void SaveSetting()
	{
		PlayerPrefs.SetFloat("MasterVolume", AudioListener.volume);
		Debug.Log(string.Format("MasterVolume Saved @ {0}", AudioListener.volume));
	}

	private void DisplayMessage(string Message)
	{
		if (GUI_Driver.Instance)
			GUI_Driver.Instance.SetMessage(GUI_Driver.MsgModes.Note, Message, 3f, 0);
	}
	#endregion
}
