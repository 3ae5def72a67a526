/*
 * Reusable one-shot effect wrapping an optional particle system and audio source. Validation
 * asserts that neither loops and, in play mode, creates the ChainReaction that Update advances.
 * Play(onComplete) queues the Play sequence and then the callback, so the callback runs only after
 * both components have stopped. Clear stops them at once, and Dispose destroys the object.
 */
using System;
using System.Collections;
using RenvaTra.ChainReactions;
using RenvaTra.InCommon;
using RenvaTra.ProgrammableValidation;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace RenvaTra.Modules.CysatecGames
{
	public class PooledEffect : PVMonoBehaviour, IDisposable
	{
		#region Fields: Serialized

		[SerializeField]
		private ParticleSystem targetParticleSystem;
		[SerializeField]
		private AudioSource targetAudioSource;

		#endregion

		#region Fields

		private ChainReaction chainReaction;

		#endregion

		#region Methods: Public - IDisposable

		public void Dispose()
		{
			Destroy(gameObject);
		}

		#endregion

		#region Methods: Protected - PValidation

		protected override void OnValidation(OperationResultHandler resultHandler)
		{
			if (targetParticleSystem != null)
			{
				// Looping would keep isPlaying true, so the Play sequence and its callback would
				// never finish.
				AssertTrue(!targetParticleSystem.loop, "Particle System is Looped.");
			}

			if (targetAudioSource != null)
			{
				AssertTrue(!targetAudioSource.loop, "Audio Source is Looped");
			}

			if (Application.isPlaying)
			{
				chainReaction = new ChainReaction();
			}
		}

		#endregion

		#region Methods: Protected - MonoBehaviour

		private void Update()
		{
			chainReaction.Update();
		}

		#endregion

		#region Methods: Public

		public void Clear()
		{
			if (targetParticleSystem != null)
			{
				targetParticleSystem.Clear();
			}

			if (targetAudioSource != null)
			{
				targetAudioSource.Stop();
			}
		}

		#endregion

		#region Methods: Public - Coroutine

		/// <summary>
		/// Queued on the ChainReaction, so nothing starts until Update advances it.
		/// </summary>
		public void Play(Action onComplete)
		{
			chainReaction.AddEnumerable(Play());
			chainReaction.AddAction(onComplete);
		}

		public IEnumerable Play()
		{
			if (targetParticleSystem != null)
			{
				targetParticleSystem.Play();
			}

			if (targetAudioSource != null)
			{
				targetAudioSource.Play();
			}

			// Waits for the particles first, then the audio; a missing component skips its wait.
			while (targetParticleSystem != null && targetParticleSystem.isPlaying)
			{
				yield return null;
			}

			while (targetAudioSource != null && targetAudioSource.isPlaying)
			{
				yield return null;
			}
		}

		#endregion
	}
}
