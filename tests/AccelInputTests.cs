using UnityEngine;
using Xunit;

// src/AccelInput.cs: after SetCalibration, GetInput is the mean of the last readings (15 at 60 fps), each turned
// by the calibration, with its axes swapped (x<-y, y<-z, z<-x) and times the sensitivity.
public class AccelInputTests
{
	[Fact]
	public void GetInputIsTheSmoothedCalibratedTiltTimesTheSensitivity()
	{
		World.Reset();
		AccelInput accel = new GameObject("Plane").AddComponent<AccelInput>();
		accel.SetCalibration(-0.8f, -0.6f);
		accel.SetSensitivity(2f);

		// Held as at calibration: straight "back", (0, 0, -1), whatever the pose.
		Tilt(accel, new Vector3(0f, -0.6f, -0.8f), 20);
		AssertNear(new Vector3(0f, -2f, 0f), accel.GetInput);

		// The same lean, rolled: calibrated (0.6, 0, -0.8). A third of the last 15 readings are new...
		Tilt(accel, new Vector3(0.6f, -0.48f, -0.64f), 5);
		AssertNear(new Vector3(0f, (10f * -2f + 5f * -1.6f) / 15f, 5f * 1.2f / 15f), accel.GetInput);

		// ...then all of them.
		Tilt(accel, new Vector3(0.6f, -0.48f, -0.64f), 10);
		AssertNear(new Vector3(0f, -1.6f, 1.2f), accel.GetInput);
	}

	// The vehicle reads the tilt once a frame.
	static void Tilt(AccelInput accel, Vector3 acceleration, int frames)
	{
		Input.SetAcceleration(acceleration);
		for (int i = 0; i < frames; i++)
		{
			World.Frames(1);
			accel.UpdateInput();
		}
	}

	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected.ToString("F4") + ", got " + actual.ToString("F4"));
	}
}
