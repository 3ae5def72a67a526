/*
 * Holds the base class for the game's states and the state entered when a game ends. BaseState
 * supplies empty virtual hooks for the state-machine callbacks, plus a root reference that
 * GameRoot fills in through its verify hook. GameCompleteState puts the root's vehicle into
 * mission idle when it begins.
 */
using RenvaTra.InCommon.StateMachines;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames.States
{
    public class BaseState : IState
    {
        public System.Action<IState> ChangeState { get; set; }
        /// <summary>
        /// Null until GameRoot's verify hook assigns it, so code in Begin can rely on it only after
        /// that.
        /// </summary>
        public GameRoot root;

        public virtual void Begin()
        {

        }

        public virtual void Update()
        {

        }

        public virtual void LateUpdate()
        {

        }

        public virtual void FixedUpdate()
        {

        }

        public virtual void End()
        {

        }

        public virtual void OnApplicationPaused(bool pPaused)
        {

        }
    }

    public class GameCompleteState : BaseState
    {

        public GameCompleteState(bool bSuccess)
        {

        }

    public override void Begin()
        {
            // Needs root and root.vehicle to be set before Begin is called.
            root.vehicle.MissionBeginIdle();
        }

    }
}
