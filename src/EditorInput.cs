/*
 * Keyboard implementation of Iinput for use in the editor; only the UpdateInput overload that
 * takes deltaTime does any work. Arrow keys add pitch and roll into a stored rotation, and A and D
 * add yaw. The stored rotation keeps its value when keys are released, because nothing decays it.
 * A and D also act as roll buttons: presses fire roll-down events, and releases go through
 * double-tap detection before firing roll-up events. Space raises boost and boost-cancel events.
 * Listeners subscribe to the public actions.
 */
using UnityEngine;

public class EditorInput : MonoBehaviour, Iinput {
    float tapStart;
    bool bDetectingDouble;

    int lastPressedRollKey;
    int pressedRollKey;

    public System.Action onLeftRollDown;
    /// <summary>
    /// A roll-up handler gets true when a release completes a double tap. Every release also sends
    /// false, and it does so after any true.
    /// </summary>
    public System.Action<bool> onLeftRollUp;
    public System.Action onRightRollDown;
    public System.Action<bool> onRightRollUp;
    public System.Action onBoost;
    public System.Action onBoostCancel;

    private Vector3 currentRawInput;
    float sensitivity;

    /// <summary>
    /// Rates are per second, because UpdateInput multiplies them by deltaTime.
    /// </summary>
    float pitchRate = .5f;
    float rollRate = .9f;
    float yawRate = .4f;
    /// <summary>
    /// Window in seconds, measured from the first release, within which a second release counts as
    /// a double tap.
    /// </summary>
    float doubleTapSpeed = .4f;

    public void SetSensitivity( float sensitivity)
    {
        this.sensitivity = sensitivity;
    }

    public void OnBoost()
    {
        if (onBoost != null) onBoost();
    }
    public void OnBoostCancel()
    {
        if (onBoostCancel != null) onBoostCancel();
    }

    /// <summary>
    /// Key 1 is left; any other index fires the right-roll-down event.
    /// </summary>
    public void OnRollButton( int keyIndex)
    {
        pressedRollKey = keyIndex;

        if (pressedRollKey == 1)
        {

            if (onLeftRollDown != null) onLeftRollDown();

        }
        else
        {
            if (onRightRollDown != null) onRightRollDown();
        }

    }

    public void OnRollUp()
    {
        // A first release, or any release that arrives after the window has expired, starts a new
        // timing. For example, A released at 1.0 s and again at 1.5 s: the gap of 0.5 is at least
        // 0.4, so the second release restarts the timing at 1.5 instead of counting as a double
        // tap.
        if (!bDetectingDouble || Time.time - tapStart >= doubleTapSpeed)
        {
            bDetectingDouble = true;
            tapStart = Time.time;
        }
        else
        {
            bDetectingDouble = false;

            if (Time.time - tapStart < doubleTapSpeed)
            {
                // Both releases must come from the same key. For example, A at 1.0 s then A at 1.3
                // s gives onLeftRollUp(true). A followed by D only clears detection.
                if (lastPressedRollKey == pressedRollKey)
                {
                    if (pressedRollKey == 1)
                    {
                        onLeftRollUp(true);
                    }
                    else if (pressedRollKey == 2)
                    {
                        onRightRollUp(true);
                    }
                }
            }
        }

        // The plain release event always fires, with index 1 as left and anything else as right.
        if (pressedRollKey == 1)
        {
            onLeftRollUp(false);
        }
        else
        {
            onRightRollUp(false);
        }

        // The key is kept so the next release can be compared against it, and the current key is
        // reset to 0 until the next press.
        lastPressedRollKey = pressedRollKey;
        pressedRollKey = 0;

    }

    /// <summary>
    /// Keyboard input needs no calibration, so this is empty.
    /// </summary>
    public void SetCalibration(float zInput, float yStart)
    {
      
    }

    public Vector3 GetRawInput
    {
        get { return currentRawInput; }
    }

    /// <summary>
    /// The accumulated pitch (x), yaw (y) and roll (z) that GetInput returns.
    /// </summary>
    Vector3 inputRot = new Vector3();

    public Vector3 GetInput
    {
        get { return inputRot; }
    }

    public void UpdateInput( Vector3 inputOverride)
    {

    }

    public void UpdateInput()
    {

    }

    /// <summary>
    /// Opposite keys are checked in order, so when both are held the later one wins: Down beats Up,
    /// Left beats Right, and D beats A.
    /// </summary>
    public void UpdateInput( float deltaTime)
    {
                    Vector3 tempInput;
        tempInput = new Vector3();

        //pitch
        if (Input.GetKey(KeyCode.UpArrow)) tempInput.x = deltaTime * pitchRate;
        if (Input.GetKey(KeyCode.DownArrow)) tempInput.x = -deltaTime * pitchRate;
        //roll
        if (Input.GetKey(KeyCode.RightArrow)) tempInput.z = deltaTime * rollRate;
        if (Input.GetKey(KeyCode.LeftArrow)) tempInput.z = -deltaTime * rollRate;
        //yaw
        if (Input.GetKey(KeyCode.A)) tempInput.y = deltaTime * yawRate;
        if (Input.GetKey(KeyCode.D)) tempInput.y = -deltaTime * yawRate;

        tempInput *= sensitivity;

        // Pitch is clamped to ±0.4 and roll to ±0.3, while yaw is not clamped. For example, with
        // deltaTime 0.02 and sensitivity 1, holding Up adds 0.01 a frame and reaches the 0.4 cap
        // after 40 frames.
        inputRot = new Vector3(Mathf.Clamp(inputRot.x + tempInput.x, -.4f, .4f),
                                                    inputRot.y + tempInput.y,
                                                    Mathf.Clamp(inputRot.z + tempInput.z, -.3f, .3f));

        // A and D feed yaw above and also count as the left and right roll buttons.
        if (Input.GetKeyDown(KeyCode.A))
        {
            OnRollButton(1);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            OnRollButton(2);
        }

        // A release of either key goes through the shared double-tap check.
        if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D)) OnRollUp();

        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnBoost();
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            OnBoostCancel();
        }
    }

}
