// Stand-in for Unity's UnityEngine.Touch, written for this project.
namespace UnityEngine
{
    // The host fills these (see Input.SetTouches); Unity's properties are settable too.
    public struct Touch
    {
        Vector2 m_Position;
        TouchPhase m_Phase;
        public Vector2 position { get { return m_Position; } set { m_Position = value; } }
        public TouchPhase phase { get { return m_Phase; } set { m_Phase = value; } }
    }
}
