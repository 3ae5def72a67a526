// Stand-in for the third-party EasyRoads3D road-building asset (its ERRoadNetwork), written for this project.
namespace EasyRoads3D
{
    // src only imports the namespace (PlayerVehicle.cs); this type makes the namespace exist. Internal, so it can't
    // clash with any name the scripts use.
    internal class ERRoadNetwork
    {
    }
}
