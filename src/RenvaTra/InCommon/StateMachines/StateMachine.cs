using System;

namespace RenvaTra.InCommon.StateMachines
{
	/// <summary>
	/// Runs one IState at a time. ChangeState verifies the next state (OnVerify injects
	/// the owner), ends the current one and begins the next. A change requested while a
	/// change is in progress (from End or Begin) is carried out right after it, the last
	/// request winning.
	/// </summary>
	public class StateMachine
	{
		public Func<IState, IState> OnVerify { get; set; }

		public IState currentState { get; private set; }

		private bool isChanging;
		private bool hasPending;
		private IState pendingState;

		public void ChangeState(IState nextState)
		{
			if (isChanging)
			{
				hasPending = true;
				pendingState = nextState;
				return;
			}

			isChanging = true;
			try
			{
				do
				{
					hasPending = false;
					pendingState = null;

					IState verified = nextState;
					if (OnVerify != null && nextState != null)
					{
						verified = OnVerify(nextState) ?? nextState;
					}

					if (currentState != null)
					{
						currentState.End();
					}

					currentState = verified;

					if (verified != null)
					{
						verified.ChangeState = ChangeState;
						verified.Begin();
					}

					nextState = pendingState;
				}
				while (hasPending);
			}
			finally
			{
				isChanging = false;
				hasPending = false;
				pendingState = null;
			}
		}

		public void Update()
		{
			if (currentState != null)
			{
				currentState.Update();
			}
		}

		public void LateUpdate()
		{
			if (currentState != null)
			{
				currentState.LateUpdate();
			}
		}

		public void FixedUpdate()
		{
			if (currentState != null)
			{
				currentState.FixedUpdate();
			}
		}
	}
}
