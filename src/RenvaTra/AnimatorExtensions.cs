using UnityEngine;

namespace RenvaTra
{
	public static class AnimatorExtensions
	{
		public static bool HasParameter(this Animator pAnimator, AnimatorControllerParameterType pType, string pName)
		{
			if (pAnimator == null)
			{
				return false;
			}
			AnimatorControllerParameter[] parameters = pAnimator.parameters;
			if (parameters == null)
			{
				return false;
			}
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].type == pType && parameters[i].name == pName)
				{
					return true;
				}
			}
			return false;
		}
	}
}
