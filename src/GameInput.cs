/*
 * Reads player input in one of two modes, chosen each frame by the player's control scheme. For
 * schemes other than SingleStick and DualStick, a press followed by a drag longer than the
 * threshold fires one gesture on the player: a mostly vertical drag up or down starts or ends
 * boost, and a mostly horizontal drag swipes left or right. For the two stick schemes, touches in
 * the bottom third of the screen claim the left or right virtual stick by finger id. The stick
 * vectors are computed in leftJoy and rightJoy as unit-clamped offsets, and the ring and knob
 * images are moved to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInput : MonoBehaviour
{
    public PlayerController player;
    public bool inputActive;
    private Vector2 startPos;
    private float threshold;
    private Touch[] touches;

    /// <summary>
    /// -1 means no finger currently owns that stick.
    /// </summary>
    private int leftTouchId = -1;
    private int rightTouchId = -1;
    public float JoyStickRadius = 100;

    private Vector2 leftTouchStart;
    private Vector2 leftTouchCurrent;
    private Vector2 rightTouchStart;
    private Vector2 rightTouchCurrent;

    public Vector2 rightJoy;
    public Vector2 leftJoy;

    public Image leftJoyImage;
    public Image rightJoyImage;
    public Image leftJoyRing;
    public Image rightJoyRing;

    public Vector2 leftJoyStartLocation;
    public Vector2 rightJoyStartLocation;
    private void Start()
    {
        // The drag threshold scales with screen width, for example 1080 pixels wide gives 32.4
        // pixels.
        this.threshold = (float)Screen.width * 0.03f;
    }

    private void Update()
    {
        if (player.controlScheme != ControlScheme.DualStick && player.controlScheme != ControlScheme.SingleStick)
        {
            // A new press records the start point and arms a single gesture.
            if (Input.GetMouseButtonDown(0))
            {
                this.inputActive = true;
                this.startPos.x = Input.mousePosition.x;
                this.startPos.y = Input.mousePosition.y;
            }

            if (Input.GetMouseButton(0))
            {
                // After a gesture has fired, holding the button does nothing more until the next
                // press.
                if (!this.inputActive)
                {
                    return;
                }

                if (this.player == null)
                {
                    return;
                }

                Vector2 currentPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                Vector2 delta = currentPos - this.startPos;
                if (delta.magnitude > this.threshold)
                {
                    this.inputActive = false;
                    // The dominant axis decides the gesture, and a tie goes to the horizontal
                    // branch. For example, a delta of (-40, 10) calls SwipeLeft.
                    if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
                    {
                        if (delta.y > 0f)
                        {
                            this.player.BoostStart();
                        }
                        else
                        {
                            this.player.BoostEnd();
                        }
                    }
                    else if (delta.x < 0f)
                    {
                        this.player.SwipeLeft();
                    }
                    else
                    {
                        this.player.SwipeRight();
                    }
                }
            }
        }
        else
        {
            bool bFound = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                // A stick is claimed only while it is free. Touch positions are in pixels from the
                // bottom-left, so y below a third of the height is the bottom third. The right and
                // left x tests are exclusive, so one finger cannot claim both sticks, and a touch
                // exactly on the centre line claims neither.
                if (this.rightTouchId == -1)
                {
                    if (Input.touches[i].position.x > Screen.width / 2)
                    {
                        if (Input.touches[i].position.y < Screen.height / 3)
                        {
                            this.rightTouchId = Input.touches[i].fingerId;
                            this.rightTouchStart = this.rightTouchCurrent = Input.touches[i].position;
                        }
                    }
                }

                if (this.leftTouchId == -1)
                {
                    if (Input.touches[i].position.x < Screen.width / 2)
                    {
                        if (Input.touches[i].position.y < Screen.height / 3)
                        {
                            this.leftTouchId = Input.touches[i].fingerId;
                            this.leftTouchStart = this.leftTouchCurrent = Input.touches[i].position;
                        }
                    }
                }
            }
            if (this.rightTouchId != -1)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.touches[i].fingerId == this.rightTouchId)
                    {
                        bFound = true;
                        this.rightTouchCurrent = Input.touches[i].position;
                    }
                }
                // When the owning finger is no longer in the touch list, the stick is released.
                // Zeroing start and current makes that stick read zero.
                if (!bFound)
                {
                    this.rightTouchCurrent = Vector2.zero;
                    this.rightTouchStart = Vector2.zero;
                    this.rightTouchId = -1;
                }
            }
            // The flag is reset because the left-stick search reuses it.
            bFound = false;
            if (this.leftTouchId != -1)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.touches[i].fingerId == this.leftTouchId)
                    {
                        bFound = true;
                        this.leftTouchCurrent = Input.touches[i].position;
                    }
                }
                if (!bFound)
                {
                    this.leftTouchCurrent = Vector2.zero;
                    this.leftTouchStart = Vector2.zero;
                    this.leftTouchId = -1;
                }
            }

            // The rings' resting positions are captured the first time stick mode runs, so
            // released sticks can return there.
            if (leftJoyStartLocation == Vector2.zero)
            {
                this.leftJoyStartLocation = this.leftJoyRing.rectTransform.position;
            }
            if (rightJoyStartLocation == Vector2.zero)
            {
                this.rightJoyStartLocation = this.rightJoyRing.rectTransform.position;
            }
            // The offset from the touch start is divided by the radius and clamped to length 1.
            // With a radius of 100, a drag of (30, 40) gives (0.3, 0.4), and a drag of (150, 0)
            // gives (1.5, 0), which is clamped to (1, 0).
            this.leftJoy = (this.leftTouchCurrent - this.leftTouchStart) / this.JoyStickRadius;
            if (this.leftJoy.magnitude > 1.0f)
            {
                this.leftJoy = this.leftJoy.normalized;
            }
            this.rightJoy = (this.rightTouchCurrent - this.rightTouchStart) / this.JoyStickRadius;
            if (this.rightJoy.magnitude > 1.0f)
            {
                this.rightJoy = this.rightJoy.normalized;
            }
            // While held, the ring sits at the touch start and the knob sits at start plus joy
            // times radius, so the knob never leaves the ring's radius. When released, both go
            // back to the resting location.
            if (this.leftTouchId != -1)
            {
                this.leftJoyRing.transform.position = leftTouchStart;
                this.leftJoyImage.transform.position = this.leftJoy * JoyStickRadius + leftTouchStart;
            }
            else
            {
                this.leftJoyRing.transform.position = this.leftJoyStartLocation;
                this.leftJoyImage.transform.position = this.leftJoyStartLocation;

            }
            if (this.rightTouchId != -1)
            {
                this.rightJoyRing.transform.position = rightTouchStart;
                this.rightJoyImage.transform.position = this.rightJoy * JoyStickRadius + rightTouchStart;
            }
            else
            {
                this.rightJoyRing.transform.position = this.rightJoyStartLocation;
                this.rightJoyImage.transform.position = this.rightJoyStartLocation;

            }
        }



    }
}
