/*
 * Runs open-ended free flight with no goal. After a start sequence that lifts the player 37.5
 * units above ground, an endless loop restarts the player after a crash or on entering perimeter
 * 2, warns in perimeter 1 and slowly refills boost. The loop only stops when the state is left
 * from outside.
 */
namespace RenvaTra.Modules.CysatecGames.States
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class FreePlayGameMode : GameModeBase
    {
        public override MissionType missionType { get { return MissionType.FreePlay; } }

        protected override IEnumerable Sequence()
        {
            yield return StartSequence(600f, 4, offsetFromGround: true, offsetFromGroundDistance: 37.5f);
            root.vehicle.ResetCollision();
            root.vehicle.Fly(true);

            // Starts at 0 so that the first nonzero perimeter reported by the trigger counts as a
            // change.
            int currentPerimeter = 0;

            while (true)
            {
                UpdatePlayerInfo();
                if (root.vehicle.IsColliding())
                {
                    ClearHUDWarning();
                    root.SpawnEffect("Explosion", root.vehicle.transform.position, Quaternion.identity);
                    root.vehicle.Explode();
                    yield return Countdown(1.25f);
                    root.vehicle.Idle();
                    // The respawn goes to mission position 0, then 60 units above whatever ground
                    // the ray finds under that point.
                    root.vehicle.SetPositionOnMission(0, 0f);
                    root.vehicle.ResetCamera();
                    root.vehicle.transform.position = GroundLevel(root.vehicle.transform.position) + Vector3.up * 60;
                    root.vehicle.ResetCollision();
                    ClearHUDWarning();
                    root.vehicle.Fly(true);

                    yield return FadeTimeFromTo(0f, 1f, 0.75f);
                }

                // The code reacts only when the perimeter value changes, so the vignette and
                // warning are set once per change rather than every frame. Perimeter 0 clears
                // them, 1 shows full vignette and an out-of-bounds warning with duration -1, and 2
                // restarts the player.
                if (currentPerimeter != root.vehicle.collisionTrigger.currentPerimeter)
                {
                    currentPerimeter = root.vehicle.collisionTrigger.currentPerimeter;

                    if (currentPerimeter == 0)
                    {
                        UpdateFullscreenWarning(0f);
                        ClearHUDWarning();
                    }
                    else if (currentPerimeter == 1)
                    {
                        UpdateFullscreenWarning(1f);
                        TriggerHUDWarning("Info.OutOfBounds", -1f);
                    }
                    else if (currentPerimeter == 2)
                    {
                        ClearHUDWarning();

                        root.vehicle.Idle();
                        root.vehicle.SetPositionOnMission(0, 0f);
                        root.vehicle.ResetCamera();
                        root.vehicle.transform.position = GroundLevel(root.vehicle.transform.position) + Vector3.up * 60;
                        root.vehicle.ResetCollision();
                        root.vehicle.Fly(true);

                        yield return FadeTimeFromTo(0f, 1f, 0.75f);
                    }
                }

                // Boost refills at 0.5 per scaled second while below 1, so an empty tank reaches 1
                // in about 2 s of game time.
                if (root.currentMission.player.boostTank < 1f)
                    root.currentMission.player.AddBoost(0.5f * Time.deltaTime);

                yield return null;
            }
        }

        /// <summary>
        /// Waits the given number of real seconds, yielding once per frame and ignoring
        /// Time.timeScale.
        /// </summary>
        IEnumerable Countdown(float countdown)
        {
            while (countdown > 0f)
            {
                countdown -= Time.unscaledDeltaTime;
                yield return null;
            }
        }
    }
}
