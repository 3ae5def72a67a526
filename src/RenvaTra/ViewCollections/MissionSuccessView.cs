/*
 * Drives the mission-complete screen. OnValidation looks up every UI element once, Initialize
 * fills in the badges, score and bonus for the finished mission, and XPInit sets the starting
 * experience bar. StartXPTally then runs a coroutine that raises the shown XP in ticks, redrawing
 * the bar and text at each step, until the earned amount is spent or bSkipSequence is set; it then
 * calls the stored callback. Initialize must run before XPInit, which reads the language settings
 * that Initialize stores. The caller wires the skip, retry and mission-select buttons through the
 * assign methods.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Cysatec.Core.Unlockables;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Experience;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.StoryTellers;

namespace RenvaTra.ViewCollections
{
	public class MissionSuccessView : View
	{
		//UI elements
		private Button missionSelectButton;
		private Button retryButton;
		private Image XPBar;
		private Image xpLevel;
		private Text missionText;
		private Text scoreText;
		private Text scoreTypeText;
		private Text XPText;
		private Text xpEarnedText;
		private Text playerLevelText;
		private Transform bronzeBadge;
		private Transform silverBadge;
		private Transform goldBadge;
		private Transform unrankedBadge;

		/// <summary>
		/// XP shown on the bar and XP needed for the current level; UpdateXPBar divides the first
		/// by the second, so levelXP must not be zero.
		/// </summary>
		private int playerXP;
		private int levelXP;
		private int badgeLevel;

		private Text resultText;
		private Text bonusText;
		private Text bonusValue;

		/// <summary>
		/// Sets the tally speed: each tick is tallyRate times the frame's deltaTime times levelXP,
		/// so a rate of 1, a 0.016 s frame and levelXP 1000 add 16 XP per tick.
		/// </summary>
		[SerializeField]private float tallyRate = 1f;

		//SKIP CONTROLS
		private Button skipButton;

		private Animator bottomBarAnimator;

		//AUDIO
		private AudioSource XPSFX;


		//VIEW ONLY VARIABLES
		private LanguageSettings langSet;
		/// <summary>
		/// Read once at validation; the bar's width is later set to this value scaled by the XP
		/// fraction.
		/// </summary>
		private float XPBarFullWidth;
		/// <summary>
		/// When true, TallyXP stops at its next loop check; only Initialize resets it to false.
		/// </summary>
		[HideInInspector] public bool bSkipSequence;
		/// <summary>
		/// Callback from StartXPTally, invoked when TallyXP ends, whether the amount ran out or the
		/// sequence was skipped.
		/// </summary>
		private System.Action tallyComplete;
		UnityAction onSkip;

		protected override void OnValidation(RenvaTra.InCommon.OperationResultHandler resultHandler)
		{
			missionSelectButton = GetElement<Button>("*/MissionSelectButton");
			retryButton = GetElement<Button>("*/RetryButton");
			missionText = GetElement<Text>("*/MissionNumber");

			XPBar = GetElement<Image>("*/XPBar");
			XPText = GetElement<Text>("*/ExperienceText");
			scoreText = GetElement<Text>("*/ScoreText");
			xpEarnedText = GetElement<Text>("*/ExperienceEarnedText");
			playerLevelText = GetElement<Text>("*/LevelText");
			xpLevel = GetElement<Image>("*/LevelBar");
			XPBarFullWidth = XPBar.rectTransform.rect.width;


			bronzeBadge = GetElement<Transform>("*/BadgeBronze");
			silverBadge = GetElement<Transform>("*/BadgeSilver");
			goldBadge = GetElement<Transform>("*/BadgeGold");
			unrankedBadge = GetElement<Transform>("*/BadgeUnranked");

			bonusText = GetElement<Text>("*/PenaltyText");
			bonusValue = GetElement<Text>("*/Penalty");

			resultText = GetElement<Text>("*/Result");

			skipButton = GetElement<Button>("*/ButtonSkip");

			bottomBarAnimator = GetElement<Animator>("*/BottomBar");

			XPSFX = GetElement<AudioSource>("*/XPBarSFX");

			scoreTypeText = GetElement<Text>("*/ScoreType");

			base.OnValidation(resultHandler);
		}

		public void Initialize(LanguageSettings lang, MissionCompleteData d, int earnedXP)
		{
			langSet = lang;
			bSkipSequence = false;

			//rank handling
			unrankedBadge.gameObject.SetActive(false);
			int rank = d.badgeLevel;
			// Unranked is hidden beforehand, so only rank 0 shows it; for a rank outside 0 to 3 no
			// case runs and the medal badges keep their earlier state.
			switch (rank)
			{
				case 0:
					unrankedBadge.gameObject.SetActive(true);
					bronzeBadge.gameObject.SetActive(false);
					silverBadge.gameObject.SetActive(false);
					goldBadge.gameObject.SetActive(false);
					break;
				case 1:
					bronzeBadge.gameObject.SetActive(true);
					silverBadge.gameObject.SetActive(false);
					goldBadge.gameObject.SetActive(false);
					break;
				case 2:
					bronzeBadge.gameObject.SetActive(false);
					silverBadge.gameObject.SetActive(true);
					goldBadge.gameObject.SetActive(false);
					break;
				case 3:
					bronzeBadge.gameObject.SetActive(false);
					silverBadge.gameObject.SetActive(false);
					goldBadge.gameObject.SetActive(true);
					break;
			}

			// The bonus row is shown by default and hidden again below for Checkpoints and
			// Formation missions.
			bonusText.gameObject.SetActive(true);
			bonusValue.gameObject.SetActive(true);
			bonusValue.text = d.bonus.ToString();
			xpEarnedText.text = "+" + earnedXP.ToString();
			// levelIndex is zero-based, so index 0 displays as #1.
			missionText.text = "#" + (d.levelIndex + 1).ToString();

			// Each mission type picks one formatter for both the raw score and the result; the
			// result always adds the bonus, even where the bonus row is hidden.
			switch(d.type)
			{
				case MissionType.Accuracy:
				case MissionType.Tutorial:
					scoreText.text = d.score.FormatForPoints();
					resultText.text = (d.score + d.bonus).FormatForPoints();
					scoreTypeText.text = lang.stringDatabase.GetFirstMatch("Mission.Scoring.Points", lang.language);
					break;
				case MissionType.Checkpoints:
					bonusText.gameObject.SetActive(false);
					bonusValue.gameObject.SetActive(false);
					scoreText.text = d.score.FormatForTime();
					resultText.text = (d.score + d.bonus).FormatForTime();
					scoreTypeText.text = lang.stringDatabase.GetFirstMatch("Mission.Scoring.Time", lang.language);
					break;
				case MissionType.Formation:
					bonusText.gameObject.SetActive(false);
					bonusValue.gameObject.SetActive(false);
					scoreText.text = d.score.FormatForAccuracy();
					resultText.text = (d.score + d.bonus).FormatForAccuracy();
					scoreTypeText.text = lang.stringDatabase.GetFirstMatch("Mission.Scoring.Accuracy", lang.language);
					break;
				case MissionType.Stealth:
					scoreText.text = d.score.FormatForPoints();
					resultText.text = (d.score + d.bonus).FormatForPoints();
					scoreTypeText.text = lang.stringDatabase.GetFirstMatch("Mission.Scoring.Points", lang.language);
					break;
			}
		}

		public void XPInit(int playerLevel, int playerXP, int levelXP)
		{
			this.playerXP = playerXP;
			this.levelXP = levelXP;

			UpdateXPBar();
			// At the maximum level, a localized label replaces the "current / needed" XP count.
			if(playerLevel == ExperienceHelepers.MaxLevel)
			{
				XPText.text = langSet.stringDatabase.GetFirstMatch("Mission.XP.Max", langSet.language);
			}
			else
			{
				XPText.text = playerXP.ToString() + " / " + levelXP.ToString();
			}

			playerLevelText.text = playerLevel.ToString();
		}

		/// <summary>
		/// A second call replaces the stored callback, so a tally that is still running will also
		/// invoke the newest one.
		/// </summary>
		public void StartXPTally(int XPAmount, System.Action onTallyComplete)
		{
			tallyComplete = onTallyComplete;
			StartCoroutine(TallyXP(XPAmount));
		}

		public void AssignOnSkip(UnityAction OnSkip)
		{
			// Unlike the other assign methods, this does not remove existing listeners, so each
			// call adds another ViewSkip and OnSkip pair.
			skipButton.onClick.AddListener(ViewSkip);
			skipButton.onClick.AddListener(OnSkip);
		}

		public void ViewSkip()
		{
			animatorStateMachine.SetState("#skip");
			bottomBarAnimator.SetTrigger("#skip");
		}

		//core functionality

		//views may not funcitonally set the XP/ level for the player but they still have to
		//visually tally the XP earned for the mission
		IEnumerator TallyXP(int amount)
		{
			while(amount > 0 && !bSkipSequence)
			{
				//sound
				if(!XPSFX.isPlaying)
				{
					XPSFX.Play();
				}

				int tick;

				//avoid rounding problems
				if(tallyRate * Time.deltaTime * levelXP < 1f)
				{
					tick = 2;
				}
				else
				{
					tick = (int)(tallyRate * Time.deltaTime * levelXP);
				}

				amount -= tick;
				// On overshoot only the remainder is added: amount 5 and tick 16 leave amount -11,
				// so playerXP grows by 16 - 11 = 5.
				if(amount < 0)
				{
					playerXP += tick + amount;
				}
				else
				{
					playerXP += tick;
				}
				UpdateXPBar();
				XPText.text = playerXP.ToString() + " / " + levelXP.ToString();

				// The wait is fixed at 0.02 s, but the tick size comes from the deltaTime of the
				// frame in which the coroutine resumes.
				yield return new WaitForSeconds(0.02f);
			}

			XPSFX.Stop();
			tallyComplete();
		}

		void UpdateXPBar()
		{
			// The image fill and the bar width use the same fraction: 250 of 1000 XP gives a fill
			// of 0.25 and a quarter of XPBarFullWidth.
			xpLevel.fillAmount = (float)playerXP / levelXP;
			XPBar.rectTransform.sizeDelta = new Vector2(XPBarFullWidth * ((float)playerXP / levelXP), XPBar.rectTransform.rect.height);
		}

		/// <summary>
		/// Moves the state machine to "#skip" through ChangeState and triggers "#show" on the
		/// bottom bar, whereas ViewSkip triggers "#skip" there.
		/// </summary>
		public void TallyFinished()
		{
			animatorStateMachine.ChangeState("#skip", null);
			bottomBarAnimator.SetTrigger("#show");
		}

		public void AssignMissionSelectButton(UnityAction action)
		{
			// Listeners are cleared first so that only the latest action runs on click;
			// AssignRetryButton follows the same rule.
			missionSelectButton.onClick.RemoveAllListeners();
			missionSelectButton.onClick.AddListener(action);
		}

		public void AssignRetryButton(UnityAction action)
		{
			retryButton.onClick.RemoveAllListeners();
			retryButton.onClick.AddListener(action);
		}
	}
}
