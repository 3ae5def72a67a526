/*
 * Declares a mission root subtype that adds nothing beyond an empty constructor.
 */
using Cysatec.DataStructures;
using RenvaTra.Modules.CysatecGames.States;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
    public class AccuracyMissionRoot : MissionRoot
    {
		public AccuracyMissionRoot()
		{
		}
    }
}
