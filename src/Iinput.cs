/*
 * Declares an input source with sensitivity and calibration settings, three update overloads, and
 * processed and raw vector readings.
 */
using UnityEngine;

public interface Iinput  
{
    void SetSensitivity(float sensitivity);

    void SetCalibration(float startZ , float startY);

    void UpdateInput();

    void UpdateInput(Vector3 inputOverride);

    void UpdateInput(float deltaTime);

    Vector3 GetInput
    {
        get;
    }

    Vector3 GetRawInput
    {
        get;
    }
}
