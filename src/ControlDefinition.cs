/*
 * Asset holding vehicle control tuning: base and boost speed, per-axis rotation lag, input
 * fade-in, turn rates, roll and pitch limits, and barrel-roll settings.
 */
using UnityEngine;

public class ControlDefinition : ScriptableObject {

	/// <summary>
	/// These six fields have no initializer, so they read zero unless set on the asset.
	/// </summary>
	public float speedBase, speedBoost, boostDuration;
	public float rotLagPitch, rotLagRoll, rotLagYaw;
	public float fadeInInputTime = 2f;
	public float turnSpeedMod = 35;
	public float boostTransitionDuration = 1;
	public float rotLagTime = .2f;

	public float maxRollRate = 90;
	public float maxPitchRate = 150;
	public float gravitySpeedMod = 50;
	public float rollDriftRate = 50;
	public float maxInputRoll = .3f;
	public float maxInputPitch = .3f;
	public float maxRollAngle = 45;
	public float maxPitchAngle = 45;
	public float edgeTurnRate = 200;
	public float modTurnRate = 100;
	public float modRoll = 90;
	public float barrelRollVelocity = 100;
	public float barrelRollRate = 360;
	public float barrelRollDuration = 1;
}
