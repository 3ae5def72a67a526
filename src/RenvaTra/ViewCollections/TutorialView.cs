using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;

namespace RenvaTra.ViewCollections
{
	/// <summary>
	/// View for showing an overlay when the player presses
	/// a tutorial button in the missions screen
	/// </summary>
	public class TutorialView : View
	{
		//==UI VIEWS==
		List<TutorialUI> tutorialList;
		Button skipButton;
		Text titleText;
		Text infoText;

		protected override void OnValidation(InCommon.OperationResultHandler resultHandler)
		{
			// The list is captured once at validation, so tutorials added later are never toggled.
			tutorialList = GetElements<TutorialUI>("*/").ToList();
			skipButton = GetElement<Button>("*/ButtonSkip");
			infoText = GetElement<Text>("*/TutorialText");
			titleText = GetElement<Text>("*/Title");
			base.OnValidation(resultHandler);
		}

		public void SetOnSkip(UnityAction onSkip)
		{
			skipButton.onClick.RemoveAllListeners();
			// Listeners run in the order added, so the view starts hiding before onSkip runs.
			skipButton.onClick.AddListener(() => Hide( false, () => {}));
			skipButton.onClick.AddListener(onSkip);
		}

		//set object with name tutorialName active and all others false
		//update dynamic text
		public void SetActiveTutorial(string tutorialName, string title, string info)
		{
			titleText.text = title;
			infoText.text = info;
			for(int i = 0; i < tutorialList.Count; i++)
			{
				// Names must match exactly. If none match, every tutorial is hidden; duplicate
				// names are all shown.
				if(tutorialList[i].gameObject.name == tutorialName)
				{
					tutorialList[i].gameObject.SetActive(true);
				}
				else
				{
					tutorialList[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
