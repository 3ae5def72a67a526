/*
 * Shows a message popup with one close button: AssignPopupText sets the message, and
 * AssignCloseButton replaces any earlier close action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using RenvaTra.InCommon;

namespace RenvaTra.ViewCollections
{
	public class PopupView : View
	{
		private Button closeButton;

		private Text infoText;

		protected override void OnValidation(OperationResultHandler resultHandler)
		{
			closeButton = GetElement<Button>("*/CloseButton");
			infoText = GetElement<Text>("*/InfoText");
			base.OnValidation(resultHandler);
		}

		public void AssignPopupText(string text)
		{
			infoText.text = text;
		}

		public void AssignCloseButton(UnityAction action)
		{
			closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener(action);
		}
	}
}
