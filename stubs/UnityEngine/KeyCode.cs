// Stand-in for Unity's UnityEngine.KeyCode (the keys the scripts use, Unity's values).
namespace UnityEngine
{
    public enum KeyCode
    {
        Space = 32,
        A = 97,
        D = 100,
        R = 114,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}
