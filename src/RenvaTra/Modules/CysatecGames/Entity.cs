/*
 * Base for objects driven by a StateMachine. Initialize creates the machine, registers
 * OnVerifyState as its OnVerify hook, then runs OnInitialize and OnReinitialize in that order. In
 * play mode validation subscribes Tick to Main.onUpdateTick, and Tick reaches the current state if
 * it implements IEntityState. Unity's Update, LateUpdate and FixedUpdate forward to the machine
 * once it exists. Dispose unsubscribes and destroys the GameObject.
 */
using System;
using Cysatec.Core;
using RenvaTra.InCommon;
using RenvaTra.InCommon.StateMachines;
using RenvaTra.ProgrammableValidation;

namespace RenvaTra.Modules.CysatecGames
{
	public abstract class Entity : PVMonoBehaviour, IDisposable
	{
		#region Interfaces

		protected interface IEntityState
		{
			void Tick(float tickTime);
		}

		#endregion

		#region States

		/// <summary>
		/// Subclasses' OnVerifyState fills the typed entity field; every hook is an empty virtual,
		/// so states override only what they use.
		/// </summary>
		protected abstract class State<TEntity> : IEntityState, IState where TEntity : Entity
		{
			#region Fields

			public TEntity entity;
			
			#endregion

			#region Fields: Getter

			public Action<IState> ChangeState { get; set; }

			#endregion

			#region Methods: Public - IState

			public virtual void Begin() { }

			public virtual void Tick(float tickTime) { }
			public virtual void Update() { }
			public virtual void LateUpdate() { }
			public virtual void FixedUpdate() { }

			public virtual void End() { }
			public virtual void OnApplicationPaused(bool paused) { }
			public virtual void OnDispose() { }

			#endregion
		}

		#endregion

		#region Methods: Protected - Abstract

		protected abstract void OnInitialize();
		protected abstract void OnReinitialize();

		protected abstract IState OnVerifyState(IState state);

		#endregion

		#region Methods: Protected - PVMonoBehaviour

		protected override void OnValidation(OperationResultHandler resultHandler)
		{
			if (UnityEngine.Application.isPlaying)
			{
				Main.onUpdateTick += Tick;
			}
		}

		#endregion

		#region Fields

		protected StateMachine stateMachine;

		#endregion

		#region Methods: Public

		public void Initialize()
		{
			stateMachine = new StateMachine();
			stateMachine.OnVerify = OnVerifyState;

			OnInitialize();
			Reinitialize();
		}

		public void Reinitialize()
		{
			OnReinitialize();
		}

		#endregion

		#region Methods: Protected - MonoBehaviour

		/// <summary>
		/// Called from Main.onUpdateTick rather than by Unity; State&lt;TEntity&gt; implements
		/// IEntityState, so every such state receives it.
		/// </summary>
		protected virtual void Tick(float tickTime)
		{
			if (stateMachine != null)
			{
				if (stateMachine.currentState is IEntityState)
				{
					(stateMachine.currentState as IEntityState).Tick(tickTime);
				}
			}
		}

		protected virtual void Update()
		{
			// Null until Initialize, so these hooks do nothing before it.
			if (stateMachine != null)
			{
				stateMachine.Update();
			}
		}

		protected virtual void LateUpdate()
		{
			if (stateMachine != null)
			{
				stateMachine.LateUpdate();
			}
		}

		protected virtual void FixedUpdate()
		{
			if (stateMachine != null)
			{
				stateMachine.FixedUpdate();
			}
		}


		public virtual void Dispose()
		{
			// Unsubscribes first so the tick event stops calling into this object once it is
			// destroyed.
			Main.onUpdateTick -= Tick;

			if (UnityEngine.Application.isPlaying)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
			else
			{
				UnityEngine.Object.DestroyImmediate(gameObject);
			}
		}

		#endregion
	}
}
