using UnityEngine;

public interface IAudioProvider 
{
    // any audio functionality that we need should be called using this pattern so that we
    // don't need to create audio endpoints tens to hundreds of times depending on the number of
    // platforms and versions we need to support

    bool    Play(string name, float fadeInTime = 0f, float startAudioAt = 0f, float volume = 1f);
    bool    PlayAt (string name, Vector3 position, float fadeInTime = 0f, float startAudioAt = 0f, float volume = 1f);
	/// <summary>
	/// A null second argument binds to this overload, because Vector3 is a struct and cannot be
	/// null.
	/// </summary>
	bool 	PlayAt (string name, Transform trackedTarget, float fadeInTime = 0f, float startAudioAt = 0f, float volume = 1f);

    // time is recommended to be serialized from a double representation of AudioSettings.dspTime
    // and passed to native code
    bool    PlayScheduled(string name, double time, float fadeInTime = 0f, float startAudioAt = 0f, float volume = 1f);
    bool    PlaySingleInstance(string name, bool interrupt = false, float fadeInTime = 0f, float startAudioAt = 0f, float volume = 1f);
	bool 	PlaySingleInstanceAt(string name, Vector3 position, bool interrupt = false, float fadeInTime = 0f, float startAudioAt = 0f, float volume = 1f);
	bool 	PlayScheduledSingleInstance(string name, double scheduleTime, bool interrupt = false, float fadeInTime = 0f, float startAudioAt = 0f, float volume = 1f);
	bool    Stop(string name, float fadeOutTime = 0f);
    /// <summary>
    /// Unlike Stop, this returns nothing, so no failure is reported to the caller.
    /// </summary>
    void    StopAll(float fadeOutTime = 0f);
    bool    Pause(string name);
    bool    Resume(string name);

	float   GetSingleInstanceTime(string name);
	float   GetAudioItemLength(string name);
	bool    IsInstancePlaying(string name);

	void	SetSnapshot(string mixerName, string snapshotName, float fadeTime = 0f);
	void 	SetVolume(string mixerName, string audioMixerGroupName, float volume, float fadeTime = 0f);

	AudioListener SetAudioListener(Transform transform);
	AudioListener GetAudioListener();
}
