/// <summary>
/// A lazily created singleton turns short audio file names into path strings under "Sound/" and
/// hands them to AudioManager. The paths point at background music, effects, or a per-language
/// voice folder. Three flags gate playback: one for background music, one for sound effects plus
/// looping music, and one for voice. The flags only block new Play calls, except OnBgMusic, whose
/// setter also stops or restarts background music at once.
/// </summary>
public class AudioPlayer {
	private static AudioPlayer m_instance;
	
	public static AudioPlayer Instance {
		get {
			if (m_instance == null) {
				m_instance = new AudioPlayer();
			}
			
			return m_instance;
		}
	}
	
	private bool m_onBgMusic = true;
	public bool OnBgMusic {
		get {
			return m_onBgMusic;
		}
		set {
			m_onBgMusic = value;
			
			if (!m_onBgMusic) {
				AudioManager.Instance.StopBgMusic();
			}else {				
				// Switching music back on always starts "bgm_ui", not whatever track was playing
				// before.
				PlayBgMusic("bgm_ui");				
			}
		}
	}
	private bool m_onSound = true;
	public bool OnSound {
		get {
			return m_onSound;
		}
		set {
			m_onSound = value;
		}
	}
	
	private bool m_onVoice = true;
	public bool OnVoice {
		get {
			return m_onVoice;
		}
		set {
			m_onVoice = value;
		}
	}
	
	protected string GetBgMusicPath(string fileName) {
		return "Sound/BgMusic/" + fileName;
	}
	
	//根据语言名称获取语言的文件夹路径
	protected string GetVoicePath(string fileName) {
		string folder = Localization.Instance.GetVoiceFolder();
		// No separator is added between the folder and the file name, so the folder string is
		// joined exactly as GetVoiceFolder returns it.
		return "Sound/Voice/" + folder + fileName;
	}
	
	protected string GetSoundEffectPath(string fileName) {
		return "Sound/Effect/" + fileName;
	}

	#region music
	public void PlayBgMusic(string fileName) {
		if (OnBgMusic) {
			string path = GetBgMusicPath(fileName);
			AudioManager.Instance.PlayBgMusic(path);
		}
	}

	/// <summary>
	/// Gated by OnSound rather than OnBgMusic, and read from the effect folder; StopMusicByPath
	/// must get the same file name to build a matching path.
	/// </summary>
	public void PlayMusic(string fileName, float volume = 1.0f, bool isLoop = true, bool dontDestroy = false) {
		if (OnSound) {
			string path = GetSoundEffectPath(fileName);
			AudioManager.Instance.PlayMusic(path, volume, isLoop, dontDestroy);
		}
    }

	public void StopMusicByPath(string fileName)
	{
		string path = GetSoundEffectPath(fileName);
		AudioManager.Instance.StopMusicByPath(path);
	}

	public void PlaySound(string fileName,float volume = 1.0f,float delay = 0.0f) {
		if (OnSound) {
			string path = GetSoundEffectPath(fileName);
			AudioManager.Instance.PlaySoundEffect(path,volume,delay);
		}
	}
	
	public void StopSound(string fileName) {
		string path = GetSoundEffectPath(fileName);
		AudioManager.Instance.StopSoundEffect(path);
	}
	
	public void PlayVoice(string fileName, float volume = 1.0f,float delay = 0.0f) {
		if (OnVoice) {
			string path = GetVoicePath(fileName);
			
			UnityEngine.Debug.Log("path: " + path);
			AudioManager.Instance.PlaySoundEffect(path,volume,delay);
		}
	}
	
	public void StopVoice(string fileName) {
		if (OnVoice) {
			string path = GetVoicePath(fileName);
			
			UnityEngine.Debug.Log("path: " + path);
			AudioManager.Instance.StopSoundEffect(path);
		}
	}
	
	public void PlayUIButtonSound() {
		PlaySound("button");
	}
	
	public void PlayWrongButtonSound() {
		PlaySound("");
	}
	#endregion
}
