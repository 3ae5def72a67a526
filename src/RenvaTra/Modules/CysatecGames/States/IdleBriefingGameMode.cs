/*
 * Runs the briefing idle state, clearing the vignette and checkpoints and idling the vehicle, and
 * accepts any mission because its type is None.
 */
namespace RenvaTra.Modules.CysatecGames.States
{
    using System.Collections;
    using System.Collections.Generic;

    public class IdleBriefingGameMode : GameModeBase
    {
        public override MissionType missionType { get { return MissionType.None; } }

        protected override IEnumerable Sequence()
        {
            UpdateFullscreenWarning(0f);
            root.currentMission.ClearCheckpoints();
            root.vehicle.MissionBeginIdle();
            yield break;
        }
    }
}
