// Stand-in for the third-party Southgrove.Math maths library, written for this project.
namespace Southgrove.Math
{
    // src only imports the namespace (FormationGameMode.cs); this type makes the namespace exist. Internal, so it
    // can't clash with any name the scripts use (float.Wrap comes from the game's own code, not from here).
    internal static class MathUtility
    {
    }
}
