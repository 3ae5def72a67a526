using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Accelerometer input for Iinput. Calibrated samples sit in a queue, and GetInput returns their
/// mean, scaled by sensitivity.
/// </summary>
public class AccelInput : MonoBehaviour, Iinput {

    int zInputSign;
    float yStart;
    float zStart;
    bool bInverted;

    private Vector3 currentRawInput;
    Vector3 calibrationVect;
    Matrix4x4 calibrationMatrix;
    float sensitivity;

    public void SetSensitivity(float sensitivity)
    {
        this.sensitivity = sensitivity;
    }

    Queue<inputPair> accelQueue = new Queue<inputPair>(); //init queue
    float dequeueTime = .3f; //seconds till dequeue
    int minQueueLength = 5;
    int maxQueueLength = 15;
 
    public class inputPair{ //pair class to store vector with timestamp
        public float timeStamp;
        public Vector3 inputVect;
        public inputPair(Vector3 input, float time) {
            inputVect = input;
            timeStamp = time;
        }
    }
    public Vector3 GetRawInput
    {
        get { return currentRawInput; }
    }

    public void SetCalibration(float zVal, float yVal){ //set calibration from a reference input
        yStart = yVal;
        zStart = zVal;

        calibrationVect = new Vector3(0f, yVal, zVal);

        // Rotation that takes (0, 0, -1) to the reference reading. Its inverse below takes the
        // reference reading back to (0, 0, -1), so holding the device as calibrated reads as
        // neutral.
        Quaternion calibrationQuat = Quaternion.FromToRotation(new Vector3(0, 0, -1), calibrationVect);
        Matrix4x4 calibrationMat = Matrix4x4.TRS(Vector3.zero, calibrationQuat, new Vector3(1f, 1f, 1f));

        calibrationMatrix = calibrationMat.inverse;
    }
	
	public Vector3 GetInput
    {
        get
        {
            Vector3 vect;
            // Precondition: at least one sample must be queued. With an empty queue the mean
            // divides by zero and gives NaN components.
            Vector3 accel = GetMedianAccel(); //take average accel reading in queue for smoothing

            // Axes are remapped: accel x drives z, accel y drives x, and accel z drives y.
            vect.z = accel.x;
            vect.x = accel.y;//switch x and y so pitch is in correct direction.
            vect.y = accel.z;
            

            return vect * sensitivity; // use mutliplier to adjust sensitivity
        }
    }

    public void UpdateInput() //update GetInput info eachframe
    {

        AddAccelInput();

    }
    public void UpdateInput( Vector3 inputOverride)
    {
        AddAccelInput( inputOverride);
    }

    public void UpdateInput(float deltaTime)
    {
    }

    void AddAccelInput()
    {
        Vector3 input = Input.acceleration;
        // calibrationMatrix defaults to all zeros, so every sample is zero until SetCalibration
        // has run.
        input = calibrationMatrix.MultiplyVector(input);
        accelQueue.Enqueue(new inputPair(input, Time.time)); //add inputto queue

        UpdateQueue();
    }

    void AddAccelInput( Vector3 inputOverride)
    {
        Debug.LogWarning("Don't use input OVERRIDE. Function DEPRICATO");
        yStart = -0.6f;
        zInputSign = -1;

        Debug.Log(inputOverride);
        Vector3 input = inputOverride;

        if (Mathf.Sign( input.z) != Mathf.Sign( zInputSign) && input.z != 0)
        {
        }
        // Here yStart is -0.6 and zInputSign is -1, so y is raised by 0.6. A y of 0.1 becomes 0.7.
        input.y = input.y + yStart * zInputSign;
        accelQueue.Enqueue(new inputPair(input, Time.time)); //add inputto queue

        UpdateQueue();
    }

    /// <summary>
    /// After this runs, the queue never drops below 5 entries. Above 5, entries older than 0.3 s
    /// are dropped. Above 15, entries are dropped whatever their age. At 60 fps about 18 samples
    /// arrive in 0.3 s, so the cap of 15 applies.
    /// </summary>
    void UpdateQueue() //remove from queue if we are 1) over the minimum queue amount and 2) it has been over .3 seconds since the input was added. If 1 and 2, we are over the max length, remove regardless
    {
        bool bDone = true;

        while (bDone)
        {
            if (accelQueue.Count > minQueueLength)
            {
                if ((accelQueue.Peek().timeStamp + dequeueTime < Time.time && accelQueue.Count > minQueueLength) || accelQueue.Count > maxQueueLength)
                {
                    accelQueue.Dequeue();
                }
                else
                {
                    bDone = false;
                }
            }
            else
            {
                bDone = false;
            }
        }
    }

    Vector3 GetMedianAccel()
    {
        Vector3 returnInput = Vector3.zero;
        inputPair[] inputArray = accelQueue.ToArray();

        for (int i = 0; i < inputArray.Length; i++)
        {
            returnInput += inputArray[i].inputVect;
        }

        //return input / count to get average
        return returnInput / inputArray.Length; 
    }


}
