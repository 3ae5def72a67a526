// Stand-in for Unity's UnityEngine.GUILayout (immediate-mode GUI: nothing is drawn, no button is ever pressed).
namespace UnityEngine
{
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }
    }
}
