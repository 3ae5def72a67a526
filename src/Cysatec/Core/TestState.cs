/*
 * Calls Play when the state begins and again on each frame the R key is pressed down.
 */
using RenvaTra.Modules.CysatecGames;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cysatec.Core
{
	public class TestState : MainBaseState
	{
		public TestState()
		{
			
		}

		public override void Begin()
		{
			base.Begin();

			Play();
		}

		public override void Update()
		{
			if (Input.GetKeyDown( KeyCode.R ) )
			{
				Play();
			}

		}

		void Play()
		{
		}


	}
}
