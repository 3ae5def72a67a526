using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	/// <summary>
	///     The music of the game: a menu track and a game track, one heard at a time, with volume fades.
	///     Fades run on unscaled time, as the game pauses by setting the time scale to 0.
	/// </summary>
	public class CysatecMusic : MonoBehaviour
	{
		#region Classes

		private class Track
		{
			public AudioSource source;
			public bool playing;
			public float volume;
			public float targetVolume;
			public float fadeSpeed;

			public void Start(float startVolume, float target, float duration)
			{
				if (!playing && source != null)
				{
					source.Play();
				}
				playing = true;
				volume = startVolume;
				FadeTo(target, duration);
			}

			public void FadeTo(float target, float duration)
			{
				targetVolume = Mathf.Clamp01(target);
				fadeSpeed = duration > 0f ? Mathf.Abs(targetVolume - volume) / duration : float.PositiveInfinity;
				Step(0f);
			}

			public void Step(float deltaTime)
			{
				if (!playing)
				{
					return;
				}
				float step = fadeSpeed * deltaTime;
				if (float.IsInfinity(fadeSpeed) || Mathf.Abs(targetVolume - volume) <= step)
				{
					volume = targetVolume;
				}
				else
				{
					volume += Mathf.Sign(targetVolume - volume) * step;
				}
				if (source != null)
				{
					source.volume = volume;
				}
				if (volume <= 0f && targetVolume <= 0f)
				{
					playing = false;
					if (source != null)
					{
						source.Stop();
					}
				}
			}
		}

		#endregion

		#region Fields: Serialized

		public AudioSource menuMusic;
		public AudioSource gameMusic;

		#endregion

		#region Fields

		private Track menuTrack;
		private Track gameTrack;

		#endregion

		#region Methods: Public

		public void PlayMenuMusic(float volume = 1f, bool fade = false, float duration = 0.5f)
		{
			Play(MenuTrack, GameTrack, volume, fade, duration);
		}

		public void PlayGameMusic(float volume = 1f, bool fade = false, float duration = 0.5f)
		{
			Play(GameTrack, MenuTrack, volume, fade, duration);
		}

		// Fades whatever is playing; at 0 it stops.
		public void FadeTo(float volume, float duration)
		{
			if (MenuTrack.playing)
			{
				MenuTrack.FadeTo(volume, duration);
			}
			if (GameTrack.playing)
			{
				GameTrack.FadeTo(volume, duration);
			}
		}

		public bool IsPlaying()
		{
			return MenuTrack.playing || GameTrack.playing;
		}

		#endregion

		#region Methods: Private

		private Track MenuTrack
		{
			get
			{
				if (menuTrack == null)
				{
					menuTrack = new Track { source = menuMusic };
				}
				return menuTrack;
			}
		}

		private Track GameTrack
		{
			get
			{
				if (gameTrack == null)
				{
					gameTrack = new Track { source = gameMusic };
				}
				return gameTrack;
			}
		}

		private void Play(Track track, Track other, float volume, bool fade, float duration)
		{
			float fadeDuration = fade ? duration : 0f;

			if (other.playing)
			{
				other.FadeTo(0f, fadeDuration);
			}

			track.Start(fade && !track.playing ? 0f : track.volume, volume, fadeDuration);
		}

		private void Update()
		{
			MenuTrack.Step(Time.unscaledDeltaTime);
			GameTrack.Step(Time.unscaledDeltaTime);
		}

		#endregion
	}
}
