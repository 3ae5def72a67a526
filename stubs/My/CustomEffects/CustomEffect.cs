// Stand-in for the third-party My.CustomEffects image-effects package, written for this project.
namespace My.CustomEffects
{
    // src only imports the namespace (LevelInfo.cs); this type makes the namespace exist. Internal, so it can't
    // clash with any name the scripts use.
    internal class CustomEffect
    {
    }
}
