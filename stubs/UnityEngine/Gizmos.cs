// Stand-in for Unity's UnityEngine.Gizmos (editor drawing: nothing is drawn, the values are kept).
namespace UnityEngine
{
    public static class Gizmos
    {
        private static Color s_Color = Color.white;
        private static Matrix4x4 s_Matrix = Matrix4x4.identity;

        public static Color color
        {
            get { return s_Color; }
            set { s_Color = value; }
        }

        public static Matrix4x4 matrix
        {
            get { return s_Matrix; }
            set { s_Matrix = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

    }
}
