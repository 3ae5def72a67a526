using UnityEngine;
using RenvaTra.Modules.CysatecGames;

namespace Cysatec.Core.SaveSystem
{
	public static class SaveUtilities
	{
		const string noneName = "NONE";

		/// <summary>
		/// Dresses the plane in the equipped tail decal, wing decal and skin.
		/// </summary>
		public static void FurninshCysatec(SaveData data, UnlockableMasterCollection collection, PlayerVehicle vehicle)
		{
			if (data == null || collection == null || vehicle == null)
			{
				return;
			}
			ApplyDecal(vehicle.TailfinDecalMesh, data.GetEquippedDecalName(), collection.GetMaterialFromDecal(data.GetEquippedDecalName()));
			ApplyDecal(vehicle.WingDecalMesh, data.GetEquippedWingDecalName(), collection.GetMaterialFromWingDecal(data.GetEquippedWingDecalName()));
			if (vehicle.BaseMesh != null)
			{
				vehicle.BaseMesh.material = collection.GetMaterialFromSkin(data.GetEquippedSkinName());
			}
		}

		static void ApplyDecal(SkinnedMeshRenderer mesh, string decalName, Material material)
		{
			if (mesh == null)
			{
				return;
			}
			bool show = material != null && !string.IsNullOrEmpty(decalName) && !decalName.Contains(noneName);
			mesh.gameObject.SetActive(show);
			if (show)
			{
				mesh.material = material;
			}
		}

		/// <summary>
		/// True until the player has first come back from a mission: Play then goes straight to mission 1.
		/// </summary>
		public static bool isFirstPlay()
		{
			return !PlayerPrefs.HasKey("FirstReturn");
		}
	}
}
