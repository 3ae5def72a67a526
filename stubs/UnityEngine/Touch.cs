// Stand-in for Unity's UnityEngine.Touch, written for this project.
namespace UnityEngine
{
    // The host fills these (see Input.SetTouches); Unity's properties are settable too.
    public struct Touch
    {
        int m_FingerId;
        Vector2 m_Position;
        Vector2 m_PositionDelta;
        float m_TimeDelta;
        int m_TapCount;
        TouchPhase m_Phase;

        public int fingerId { get { return m_FingerId; } set { m_FingerId = value; } }
        public Vector2 position { get { return m_Position; } set { m_Position = value; } }
        public Vector2 deltaPosition { get { return m_PositionDelta; } set { m_PositionDelta = value; } }
        public float deltaTime { get { return m_TimeDelta; } set { m_TimeDelta = value; } }
        public int tapCount { get { return m_TapCount; } set { m_TapCount = value; } }
        public TouchPhase phase { get { return m_Phase; } set { m_Phase = value; } }
    }
}
