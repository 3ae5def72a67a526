/*
 * Shows a level number with a skip button; SetLevelNum sets the text and rewires the button so
 * that a click calls Hide and then the supplied skip action.
 */
using UnityEngine;
using UnityEngine.UI;
using RenvaTra;
using RenvaTra.ViewCollections;
using RenvaTra.InCommon;
using RenvaTra.LogWriters;
using RenvaTra.Globalization;
using RenvaTra.MissionStates;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.AnimatorStateMachines;

namespace RenvaTra.ViewCollections
{
	public class LevelUpView : View
	{
		Text levelUpText;

		Button skipButton;
		
		protected override void OnValidation(OperationResultHandler resultHandler)
		{
			levelUpText = GetElement<Text>("*/LevelText");
			skipButton = GetElement<Button>("*/ButtonSkip");
			
			base.OnValidation(resultHandler);
		}
		
		public void SetLevelNum(int num, UnityEngine.Events.UnityAction onSkip)
		{
			// Clearing first keeps earlier skip actions from firing again when the view is reused.
			skipButton.onClick.RemoveAllListeners();
			skipButton.onClick.AddListener(()=> Hide(false, ()=> {}));  
			skipButton.onClick.AddListener(onSkip);  
			levelUpText.text = num.ToString();
		}
	}
}
