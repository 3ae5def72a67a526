/*
 * Drives the in-flight heads-up display. OnValidation looks up the UI elements by path, Initialize
 * chooses which panels show for the mission type, and the game then calls the Update* methods each
 * frame or on events to push player state into texts, animator triggers, scrolling texture offsets
 * and the boost fill bar. The roll buttons forward pointer events through public callbacks, and
 * the pause and boost buttons get their click actions from outside. Two ChainReaction objects,
 * ticked from Update, run timed effects such as the detection flash. Score, speed and boost keep
 * their previous values in fields so each call can compare against the last one.
 */
using UnityEngine;
using UnityEngine.UI;
using RenvaTra;
using RenvaTra.ChainReactions;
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
	public class HUDView : View
	{
		private Button pauseButton;
		private Button boostButton;
		private BoostFreePlay boostButtonFreePlay;
		/// <summary>
		/// Set once the activate trigger has fired for the current boost, and cleared on empty or
		/// when boosting stops, so UpdateBoost fires #boostActivate only once per boost.
		/// </summary>
		bool boostingActive = false;
		private PointerListener rightRollButton;
		private PointerListener leftRollButton;
		/// <summary>
		/// Callbacks set by the owner; RollLeftDown and RollRightDown invoke them when a roll
		/// button is pressed and skip the call while they are unset.
		/// </summary>
		public Delegate rollLeftDown;
		public Delegate rollRightDown;
		/// <summary>
		/// Signature for the roll release callbacks; the flag is passed through unchanged from the
		/// pointer listener's up event.
		/// </summary>
		public delegate void RollUp(bool bDouble);
		public RollUp rollLeftUp;
		public RollUp rollRightUp;
		private Transform innerCircle;
		private Image arrow;
		private MeshRenderer altScrollLines;
		private Text altText;
		private MeshRenderer speedScrollLines;
		private Text airSpeedText;
		private Text scoreText;
		private Text scoreTitleText;
		private Text targetTime;
		private Text checkpointDistanceText;
		
		private GameObject missileLockRoot;
		private Animator missileAnimator;
		
		private GameObject stealthRoot;
		private Text detectionLevelText;
		private Animator stealthAnimator;
		
		private GameObject triesRoot;
		private Text triesText;
		private Animator triesAnimator;
		
		private GameObject pickupsElements;
		private Text pickupsCurrent;
		private Text pickupsTotal;
		
		private GameObject lapElementsRoot;
		private GameObject lapTimesRoot;
		private Text lapCurrent;
		private Text lapTime1;
		private Text lapTime2;
		private Text lapTime3;
		
		private BadgeRacer[] badgeRacers;
		private Animator scornimator;

		private Transform panelRoot;
		private RectTransform canvasRect;

		private GameObject boostBar;
		private GameObject radarRoot;
		
		private MissionType missionType;
		
		public GameObject BronzeTemplate;
		public GameObject SilverTemplate;
		public GameObject GoldTemplate;
		
		public float arrowLerpTime = 0.2f;
		
		/// <summary>
		/// Scales pitch in degrees to altitude-ladder offset per second; at 0.01 with a 30° pitch
		/// held for one second, the offset moves by 0.3.
		/// </summary>
		public float scrollAltRate = 0.01f;
		/// <summary>
		/// Scales the change in absolute speed to speed-ladder offset; the offset moves opposite to
		/// the speed change.
		/// </summary>
		public float scrollAirSpeedRate = 1.0f;

		/// <summary>
		/// UpdateHUD adds frame time to updateReadoutsTime and rewrites the numeric altitude and
		/// speed texts only once 0.1 s has built up, then resets the accumulator to zero.
		/// </summary>
		float updateReadoutsEvery = 0.1f;
		float updateReadoutsTime = 0.0f;

		/// <summary>
		/// State for one badge marker, created by CreateDynamics. root is placed on the canvas,
		/// distanceText shows metres, asm plays the show and hide states, and bHiding is true while
		/// a hide is running so UpdateRacing does not start it twice.
		/// </summary>
		public class BadgeRacer
		{
			public Text distanceText;
			public AnimatorStateMachine asm;
			public RectTransform root;
			public bool bHiding;
			
		}
		
		/// <summary>
		/// Values from the previous call, used to get the speed-ladder scroll delta and to choose
		/// good or bad score feedback.
		/// </summary>
		float lastAbsoluteSpeed = 0.0f;
		float lastScore = 0.0f;

		Animator boostAnimator;
		Animator boostMeterAnimator;
		Image boostFillBar;
		
		/// <summary>
		/// Localized detection-level captions, filled only for Stealth missions in Initialize and
		/// indexed by level in UpdateAltitude, so valid levels are 0 to 3.
		/// </summary>
		string[] stealthLevels;
		int currentStealthLevelDisplay = 0;

		/// <summary>
		/// Multiplier from GetAbsoluteSpeed to the displayed airspeed; a speed of 100 shows as 380.
		/// </summary>
		float airSpeedMod = 3.8f;

		/// <summary>
		/// Last value passed to UpdateBoost, or 0 after ResetBoost; callers can read it but only
		/// this class sets it.
		/// </summary>
		public float oldBoost
		{
			get;
			private set;
		}
		
		/// <summary>
		/// While true, UpdateBoost returns before touching the meter, so the boost display stays as
		/// it was.
		/// </summary>
		public bool bDisableInput;

		/// <summary>
		/// Resolves each HUD element by path before calling the base validation. Both chain
		/// reactions are created here so that Update can tick them. Some paths are looked up twice
		/// as different components, such as BoostButton as both a Button and an Animator.
		/// </summary>
		protected override void OnValidation(OperationResultHandler resultHandler)
		{

			boostBar = GetElement<Transform>("*/BoostBar").gameObject;
			radarRoot = GetElement<Transform>("*/RadarRoot").gameObject;

			panelRoot = GetElement<Transform>("*/Panel");
			pauseButton = GetElement<Button>("*/PauseButton");
			boostButton = GetElement<Button>("*/BoostButton");

			rightRollButton = GetElement<PointerListener>("*/RightRoll");
			leftRollButton = GetElement<PointerListener>("*/LeftRoll");
			innerCircle = GetElement<Transform>("*/InnerCircle");
			arrow = GetElement<Image>("*/Arrow");
			altScrollLines = GetElement<MeshRenderer>("*/AltScrollLines");
			altText = GetElement<Text>("*/AltText");
			speedScrollLines = GetElement<MeshRenderer>("*/SpeedScrollLines");
			airSpeedText = GetElement<Text>("*/AirSpeedText");
			scoreText = GetElement<Text>("*/ScoreText");
			scoreTitleText = GetElement<Text>("*/Score");
			boostFillBar = GetElement<Image>("*/FillBarImage");
			boostAnimator = GetElement<Animator>("*/BoostButton");
			boostMeterAnimator = GetElement<Animator>("*/BoostMeter");
			
			targetTime = GetElement<Text>("*/TimeText");
			checkpointDistanceText = GetElement<Text>("*/DistanceToTarget");
			
			lapElementsRoot = GetElement<Transform>("*/LapElements").gameObject;
			lapTimesRoot = GetElement<Transform>("*/LapTimesRoot").gameObject;
			lapTime1 = GetElement<Text>("*/LapTime1");
			lapTime2 = GetElement<Text>("*/LapTime2");
			lapTime3 = GetElement<Text>("*/LapTime3");
			lapCurrent = GetElement<Text>("*/LapCurrent");

			missileLockRoot = GetElement<Transform>("*/MissileLockElements").gameObject;
			missileAnimator = GetElement<Animator>("*/MissileLockElements");
			
			stealthRoot = GetElement<Transform>("*/StealthElements").gameObject;
			detectionLevelText = GetElement<Text>("*/DetectionLevel");
			stealthAnimator = GetElement<Animator>("*/StealthElements");

			canvasRect = GetElement<RectTransform>("*/Canvas");
			scornimator = GetElement<Animator>("*/ScoreLayoutGroup");
			
			triesRoot = GetElement<Transform>("*/LivesElements").gameObject;
			triesText = GetElement<Text>("*/Lives");
			triesAnimator = GetElement<Animator>("*/LivesLayoutGroup");
			
			pickupsElements = GetElement<Transform>("*/PickupsElements").gameObject;
			pickupsCurrent = GetElement<Text>("*/PickupsCurrent");
			pickupsTotal = GetElement<Text>("*/PickupsTotal");

			boostButtonFreePlay = GetElement<BoostFreePlay>("*/BoostButtonFreePlay");

			formationFeedbackChainReaction = new ChainReaction();
			screenFlashChainReaction = new ChainReaction();
			
			base.OnValidation(resultHandler);
		}

		/// <summary>
		/// Instantiates one marker per template under the panel: index 0 is bronze, 1 silver and 2
		/// gold, and UpdateRacing's badge argument indexes this array. The Text lookup also
		/// searches inactive children.
		/// </summary>
		private void CreateDynamics()
		{
			badgeRacers = new BadgeRacer[3];
			
			GameObject go = Object.Instantiate(BronzeTemplate);
			go.transform.SetParent(panelRoot);
			badgeRacers[0] = new BadgeRacer();
			badgeRacers[0].root = go.GetComponent<RectTransform>();
			badgeRacers[0].distanceText = go.GetComponentInChildren<Text>(true);
			badgeRacers[0].asm = go.GetComponent<AnimatorStateMachine>();

			go = Object.Instantiate(SilverTemplate);
			go.transform.SetParent(panelRoot);
			badgeRacers[1] = new BadgeRacer();
			badgeRacers[1].root = go.GetComponent<RectTransform>();
			badgeRacers[1].distanceText = go.GetComponentInChildren<Text>(true);
			badgeRacers[1].asm = go.GetComponent<AnimatorStateMachine>();

			go = Object.Instantiate(GoldTemplate);
			go.transform.SetParent(panelRoot);
			badgeRacers[2] = new BadgeRacer();
			badgeRacers[2].root = go.GetComponent<RectTransform>();
			badgeRacers[2].distanceText = go.GetComponentInChildren<Text>(true);
			badgeRacers[2].asm = go.GetComponent<AnimatorStateMachine>();

		}

		internal void ShowPickupsInHUD(bool value)
		{
			pickupsElements.gameObject.SetActive(value);
		}

		/// <summary>
		/// Ticks both chain reactions once per frame; ScreenFlashError queues a one-second delay
		/// and then an action on one of them.
		/// </summary>
		void Update()
		{
			formationFeedbackChainReaction.Update();
			screenFlashChainReaction.Update();
			
		}

		/// <summary>
		/// Resets the HUD for a new mission. Markers are created only on the first call and hidden
		/// on every call. The roll handlers are reassigned, and lastScore is reset so score
		/// feedback waits for a nonzero score except in Tutorial. The stealth, missile and tries
		/// panels are hidden before the switch turns on what the mission type needs.
		/// </summary>
		public void Initialize(RenvaTra.Modules.CysatecGames.MissionType pMissionType, StringDatabase dataBase, RenvaTra.Globalization.Globalizer.Language lang)
		{
			if (badgeRacers == null)
			{
				CreateDynamics();	
			}
			
			leftRollButton.onPointerDown = RollLeftDown;
			leftRollButton.onPointerUp = RollLeftUp;
			rightRollButton.onPointerDown = RollRightDown;
			rightRollButton.onPointerUp = RollRightUp;
			
			badgeRacers[0].root.gameObject.SetActive(false);
			badgeRacers[1].root.gameObject.SetActive(false);
			badgeRacers[2].root.gameObject.SetActive(false);
			
			lastScore = 0.0f;
			
			targetTime.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			stealthRoot.SetActive(false);
			missileLockRoot.SetActive(false);
			triesRoot.SetActive(false);

			missionType = pMissionType;

			radarRoot.SetActive(true);
			boostBar.SetActive(true);

			// Mission types outside these five cases keep the defaults set above: radar and boost
			// bar visible, stealth, missile and tries hidden, and the score title and lap elements
			// left as they were.
			switch (missionType)
			{
				case MissionType.Accuracy:
					scoreTitleText.text = dataBase.GetFirstMatch("HUD.ScoreType.Points", lang);
					targetTime.gameObject.SetActive(true);
					lapElementsRoot.SetActive(false);
					triesRoot.SetActive(true);
					// Tries start full; UpdateLives later rewrites this with the clamped count.
					triesText.text = "3 / 3";
					
					break;
				case MissionType.Stealth:
					// The four captions map detection levels 0 to 3 for UpdateAltitude, and the
					// display starts at level 0.
					stealthLevels = new string[4];
					stealthLevels[0] = dataBase.GetFirstMatch("Info.DetectionLevel0", lang);
					stealthLevels[1] = dataBase.GetFirstMatch("Info.DetectionLevel1", lang);
					stealthLevels[2] = dataBase.GetFirstMatch("Info.DetectionLevel2", lang);
					stealthLevels[3] = dataBase.GetFirstMatch("Info.DetectionLevel3", lang);
					scoreTitleText.text = dataBase.GetFirstMatch("HUD.ScoreType.Points", lang);
					detectionLevelText.text = stealthLevels[0];
					stealthRoot.SetActive(true);
					targetTime.gameObject.SetActive(true);
					lapElementsRoot.SetActive(false);
					break;
				case MissionType.Formation:
					scoreTitleText.text = dataBase.GetFirstMatch("HUD.ScoreType.Accuracy", lang);
					targetTime.gameObject.SetActive(false);
					lapElementsRoot.SetActive(false);
					lapTimesRoot.SetActive(false);
					radarRoot.SetActive(false);
					boostBar.SetActive(false);
					break;
				case MissionType.Checkpoints:
					scoreTitleText.text = dataBase.GetFirstMatch("HUD.ScoreType.Time", lang);
					targetTime.gameObject.SetActive(false);
					lapElementsRoot.SetActive(true);
					lapTimesRoot.SetActive(true);
					
					// Lap slots start empty and the current lap at 1, the same as UpdateLap's lap
					// 0 reset.
					lapCurrent.text = "1";
					lapTime1.text = "--.--";
					lapTime2.text = "--.--";
					lapTime3.text = "--.--";
					break;
					
				case MissionType.Tutorial:
					scoreTitleText.text = dataBase.GetFirstMatch("HUD.ScoreType.Points", lang);
					targetTime.gameObject.SetActive(false);
					lapElementsRoot.SetActive(false);
					break;
			}
			
			currentStealthLevelDisplay = 0;
		}

		internal void UpdatePickups(int current, int total)
		{
			// The current count is clamped to 0..total, so 7 of 5 shows as 5 and -1 shows as 0.
			pickupsCurrent.text = Mathf.Clamp(current, 0, total).ToString();
			pickupsTotal.text = total.ToString();
		}
		
		/// <summary>
		/// Dot and cross products in the horizontal XZ plane only, ignoring height, so the heading
		/// arrow depends only on map direction.
		/// </summary>
		float Dot(Vector3 A, Vector3 B)
		{
			return A.x * B.x + A.z * B.z;
		}
		float FakeCross(Vector3 A, Vector3 B)
		{
			return A.x * B.z - A.z * B.x;
		}

		public void ShowScore(bool show)
		{
			Debug.Log("HUDView.ShowScore: " + show);
		}
		
		/// <summary>
		/// Called with the target position. It rotates the compass and heading arrow, scrolls the
		/// altitude and speed ladders, and refreshes the numeric readouts at the throttled rate.
		/// </summary>
		public void UpdateHUD(PlayerVehicle player, Vector3 target)
		{
			Vector3 deltaVectorN;
			Vector3 deltaVector = target - player.MeshTrans.position;
			deltaVectorN = deltaVector.normalized;
			Vector3 myVec = player.MeshTrans.forward;

			// Signed angle in degrees between the target direction and facing, from atan2 of cross
			// over dot; a cross of 1 and a dot of 0 gives 90°, which is then negated before it is
			// used as the arrow's z rotation.
			float signed = Mathf.Atan2(FakeCross(deltaVectorN, myVec), Dot(deltaVectorN, myVec)) * 180f / (float)System.Math.PI;
			signed = -signed;

			// Eases the arrow from its current z angle toward the target by 10×deltaTime per
			// frame; LerpAngle takes the short way across the 0/360 wrap.
			float lerped = Mathf.LerpAngle(arrow.rectTransform.localEulerAngles.z, signed, Time.deltaTime * 10f);

			// The inner circle follows the vehicle's world yaw directly, without smoothing.
			innerCircle.transform.localEulerAngles = new Vector3(innerCircle.transform.localEulerAngles.x, innerCircle.transform.localEulerAngles.y, player.MeshTrans.eulerAngles.y);
			arrow.rectTransform.localEulerAngles = new Vector3(arrow.rectTransform.localEulerAngles.x, arrow.rectTransform.localEulerAngles.y, lerped );

			float cur = 0.0f;
			// Euler x reads 0..360, so values over 180 are treated as negative pitch: 350° scrolls
			// as -10°.
			if (player.MeshTrans.localEulerAngles.x  > 180.0f)
			{
				cur = altScrollLines.material.mainTextureOffset.y + ((player.MeshTrans.localEulerAngles.x - 360.0f) * scrollAltRate * Time.deltaTime);
				
			}
			else
			{
				cur = altScrollLines.material.mainTextureOffset.y + (player.MeshTrans.localEulerAngles.x * scrollAltRate * Time.deltaTime);
				
			}

			// Keeps the offset near -1..1 by shifting it one texture period. One step is enough
			// only while a single frame's change stays under 1.
			if (cur > 1.0f)
			{
				cur--;
			}
			else if (cur < -1.0f)
			{
				cur++;
			}
			
			altScrollLines.material.SetTextureOffset("_MainTex", new Vector2(0.0f, cur));
			
			// The speed ladder scrolls by the change in speed since the last call, not by the
			// speed itself, so a constant speed leaves it still.
			float absoluteSpeed = player.GetAbsoluteSpeed();
			float deltaAbsoluteSpeed = absoluteSpeed - lastAbsoluteSpeed;

			float airSpeedOff = speedScrollLines.material.mainTextureOffset.y + ((-scrollAirSpeedRate * Time.deltaTime) * deltaAbsoluteSpeed);
			speedScrollLines.material.SetTextureOffset("_MainTex", new Vector2(0.0f, airSpeedOff));
			
			updateReadoutsTime = updateReadoutsTime + Time.deltaTime;
			
			if (updateReadoutsTime >= updateReadoutsEvery)
			{
				// Altitude shows the floored world height clamped to 0..30000, and airspeed is
				// floored after scaling by airSpeedMod.
				altText.text = Mathf.Clamp(Mathf.Floor(player.MeshTrans.position.y), 0.0f, 30000.0f).ToString();
				airSpeedText.text = (Mathf.Floor(player.GetAbsoluteSpeed() * airSpeedMod)).ToString();
				updateReadoutsTime = 0.0f;
			}
			
			lastAbsoluteSpeed = absoluteSpeed;
		}

		/// <summary>
		/// Formats the score for the mission type and may fire a good or bad trigger by comparing
		/// with the previous score, then stores the new score as lastScore.
		/// </summary>
		public void UpdateScore(float newScore)
		{
			switch (missionType)
			{
				case MissionType.Accuracy:
				case MissionType.Stealth:
				case MissionType.Tutorial:
				{
					// Feedback is skipped while lastScore is 0, except in Tutorial. An equal score
					// counts as good: 120 then 100 fires #bad, and 100 then 120 fires #good.
					if (! (lastScore == 0.0f && missionType != MissionType.Tutorial))
					{
						if (scornimator.isInitialized)
						{
							if (lastScore > newScore)
							{
								scornimator.SetTrigger("#bad");
							}
							else
							{
								scornimator.SetTrigger("#good");
							}
						}
					}

					scoreText.text = GUIStringFormatter.FormatForPoints(newScore);
					break;
				}
				case MissionType.Formation:
				{
					// Formation only signals drops: a rise plays nothing, and a previous score of
					// 0 never triggers.
					if (lastScore != 0.0f && lastScore > newScore)
					{
						scornimator.SetTrigger("#bad");
					}

					scoreText.text = GUIStringFormatter.FormatForAccuracy(newScore);
					break;
				}
				case MissionType.Checkpoints:
				{
					string scoreDisplay = GUIStringFormatter.FormatForTime(newScore);
					scoreText.text = scoreDisplay;
					
					break;
				}
			}

			lastScore = newScore;
		}
		
		public void OnShowComplete()
		{
			
		}
		
		/// <summary>
		/// Amount 0 hides the lock display, and 1 to 3 show it with one of three show triggers.
		/// Other values change nothing, and nothing happens while the animator is disabled.
		/// </summary>
		public void UpdateMissileLock(int amount)
		{
			if (! missileAnimator.enabled) return;
			
			switch (amount)
			{
				case 0:
					missileAnimator.SetTrigger("#hide");
					missileLockRoot.SetActive(false);
					break;
				
				case 1:
					missileLockRoot.SetActive(true);
					missileAnimator.SetTrigger("#show");
					break;
				
				case 2:
					missileLockRoot.SetActive(true);
					missileAnimator.SetTrigger("#show2");
					break;
				
				case 3:
					missileLockRoot.SetActive(true);
					missileAnimator.SetTrigger("#show3");
					break;
			}
		}
		
		/// <summary>
		/// Lap 0 clears all three slots. Laps 1 to 3 write the formatted time into their own slot.
		/// Laps 1 and 2 also set the current-lap text to lap+1, so after lap 3 it stays at 3.
		/// </summary>
		public void UpdateLap(int lap, float lastLapScore)
		{
			string scoreDisplay = GUIStringFormatter.FormatForTime(lastLapScore);
			
			switch (lap)
			{
				case 0:
					lapTime1.text = "--.--";
					lapTime2.text = "--.--";
					lapTime3.text = "--.--";
					lapCurrent.text = "1";
					break;
				case 1:
					lapTime1.text = scoreDisplay;
					break;
				case 2:
					lapTime2.text = scoreDisplay;
					break;
				case 3:
					lapTime3.text = scoreDisplay;
					break;
			

			}

			if (lap < 3 && lap > 0)
				lapCurrent.text = (lap+1).ToString();

		}
		
		/// <summary>
		/// Shows the count clamped to 0..3; both the text and the #bad trigger are skipped while
		/// the animator is not initialized.
		/// </summary>
		public void UpdateLives(int lives)
		{
			if (triesAnimator.isInitialized)
			{
				triesText.text = Mathf.Clamp(lives, 0, 3) + " / 3";
				triesAnimator.SetTrigger("#bad");
			}
		}
		
		/// <summary>
		/// Shows the stealth caption for the level and fires the matching #detectionLevelN trigger;
		/// level must be 0..3, and stealthLevels is set only in Stealth missions.
		/// </summary>
		public void UpdateAltitude(int level, float pointRatio)
		{
			detectionLevelText.text = stealthLevels[level];
			stealthAnimator.SetTrigger("#detectionLevel"+level);
		}
		
		ChainReaction screenFlashChainReaction;
		/// <summary>
		/// Clears any pending sequence first, so a repeated error restarts the one-second timer. It
		/// then forces detection level 2 and queues a return to level 0 after the delay.
		/// </summary>
		public void ScreenFlashError()
		{
			screenFlashChainReaction.Clear();
			stealthAnimator.SetTrigger("#detectionLevel2");
			screenFlashChainReaction.AddDelay(1.0f);
			screenFlashChainReaction.AddAction(	
				()=> stealthAnimator.SetTrigger("#detectionLevel0")
			);
		}
		
		/// <summary>
		/// Shows, moves or hides one badge marker. screenPos x and y are taken as fractions of the
		/// canvas size, and a z of 0 or less means behind the camera. Markers show under 1000 m and
		/// hide beyond that or when behind.
		/// </summary>
		public void UpdateRacing(int badge, Vector3 screenPos, float distance)
		{
			if (screenPos.z > 0.0f)
			{
				if (distance < 1000.0f)
				{
					// On first appearance the marker snaps to its position instead of easing
					// there, and bHiding is cleared in case a hide was cut short.
					if (!badgeRacers[badge].root.gameObject.activeSelf)
					{
						badgeRacers[badge].root.gameObject.SetActive(true);
						badgeRacers[badge].bHiding = false;
						
						badgeRacers[badge].root.anchoredPosition = new Vector3(canvasRect.rect.width * screenPos.x, canvasRect.rect.height * screenPos.y, 2.0f);
						
						badgeRacers[badge].asm.ChangeState("#show", null);
					}

					// Distance is truncated toward zero, so 999.9 shows as 999m.
					badgeRacers[badge].distanceText.text = ((int) distance).ToString() + "m";
				}
				else
				{
					// Hide runs once: bHiding blocks repeats until the completion callback clears
					// it and deactivates the root.
					if (!badgeRacers[badge].bHiding)
					{
						if (badgeRacers[badge].root.gameObject.activeSelf)
						{
							badgeRacers[badge].bHiding = true;
							
							badgeRacers[badge].asm.ChangeState("#hide", 
								()=> {
									badgeRacers[badge].bHiding = false;
									badgeRacers[badge].root.gameObject.SetActive(false);
								});
							
						}
					}
				}
				
			}
			else
			{
				// Behind the camera the marker starts hiding and the method returns without moving
				// it.
				if(screenPos.z <= 0.0f && !badgeRacers[badge].bHiding)
				{
					badgeRacers[badge].bHiding = true;
					badgeRacers[badge].asm.ChangeState("#hide", 
							()=> { 
									badgeRacers[badge].bHiding = false;
									badgeRacers[badge].root.gameObject.SetActive(false);
								});
						return;
				}
				
			}
			
			
			// Visible markers move halfway toward the new position on each call, so with one call
			// per frame the gap halves every frame.
			if (badgeRacers[badge].root.gameObject.activeSelf)
			{
				badgeRacers[badge].root.anchoredPosition = Vector3.Lerp(badgeRacers[badge].root.anchoredPosition, new Vector3(canvasRect.rect.width * screenPos.x, canvasRect.rect.height * screenPos.y, 2.0f), 0.5f);
			}
			
		}
		
		public void UpdateCheckpointDistance(float distance)
		{
			checkpointDistanceText.text = Mathf.FloorToInt(distance).ToString() + "m";
		}

		/// <summary>
		/// Zeroes the stored value and, only when both animators are initialized, empties the meter
		/// and the button; the fill bar is left unchanged.
		/// </summary>
		public void ResetBoost()
		{
			oldBoost = 0.0f;
			if (boostMeterAnimator.isInitialized)
			{
				if (boostAnimator.isInitialized)
				{
					boostMeterAnimator.SetFloat("Blend", 0.0f);
					boostAnimator.SetFloat("Blend", 0.0f);
					boostAnimator.SetTrigger("#boostEmpty");
					boostMeterAnimator.SetTrigger("#boostEmpty");
				}
			}
		}

		/// <summary>
		/// Mirrors a boost charge of 0..1 onto both animators and the fill bar, with at most one
		/// state trigger per call. Full and not boosting gives charged; 0 or below gives empty and
		/// ends the active flag; a partial value while boosting fires activate once; any other
		/// value while not boosting gives empty. For example, 0.6 while boosting fires
		/// #boostActivate on the first call and nothing on later calls.
		/// </summary>
		public void UpdateBoost(float newValue, bool bBoosting, bool bForceUpdate = false)
		{
			if (!boostMeterAnimator.isInitialized)
				return;
			
			if (!boostAnimator.isInitialized)
				return;
			
			if (bDisableInput)
				return;

                boostMeterAnimator.SetFloat("Blend", newValue);
                boostAnimator.SetFloat("Blend", newValue);

                if (newValue >= 1.0f 
                    && !bBoosting
                    && !boostingActive)
                {
                    boostAnimator.SetTrigger("#boostCharged");
                    boostMeterAnimator.SetTrigger("#boostCharged");
                }
                else if (newValue <= 0.0f)
                {
                    boostAnimator.SetTrigger("#boostEmpty");
                    boostMeterAnimator.SetTrigger("#boostEmpty");
                    boostingActive = false;
                }
                else if (bBoosting && !boostingActive
                   && newValue != 0.0f &&  newValue != 1.0f)
                {
                    boostingActive = true;
                    boostAnimator.SetTrigger("#boostActivate");
                    boostMeterAnimator.SetTrigger("#boostCharged");
                }
                else if (!bBoosting)
                {
                    boostAnimator.SetTrigger("#boostEmpty");
                    boostMeterAnimator.SetTrigger("#boostEmpty");
                    boostingActive = false;
                }
            oldBoost = newValue;

			boostFillBar.fillAmount = newValue;

		}

		public void onBoost()
		{
			Debug.Log("Inactive");
		}

		/// <summary>
		/// Restores white only when more than 0.1 s is left and the colour differs, which undoes
		/// the red set by OnTargetTimeExpired.
		/// </summary>
		public void UpdateTargetTime(float newValue)
		{
			targetTime.text = GUIStringFormatter.FormatForTime(newValue);
			if (newValue > 0.1f && targetTime.color != new Color(1.0f, 1.0f, 1.0f, 1.0f))
			{
				targetTime.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
		}
		
		/// <summary>
		/// Half-transparent red marks expiry until UpdateTargetTime gets more than 0.1 s or
		/// Initialize resets it.
		/// </summary>
		public void OnTargetTimeExpired()
		{
			targetTime.color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
		}
		
		/// <summary>
		/// Initialize attaches these four handlers to the roll buttons' pointer events. Each
		/// forwards to its public callback and does nothing while that callback is unset.
		/// </summary>
		public void RollLeftDown()
		{
			if (rollLeftDown != null)
				rollLeftDown();
		}
		
		public void RollLeftUp(bool bDouble)
		{
			if (rollLeftUp != null)
				rollLeftUp(bDouble);
		}
		
		public void RollRightDown()
		{
			if (rollRightDown != null)
				rollRightDown();
		}
		
		public void RollRightUp(bool bDouble)
		{
			if (rollRightUp != null)
				rollRightUp(bDouble);
		}

		/// <summary>
		/// Removes all existing listeners first, so repeated calls do not stack actions.
		/// </summary>
		public void AssignPauseButton(UnityEngine.Events.UnityAction action)
		{
			pauseButton.onClick.RemoveAllListeners();
			pauseButton.onClick.AddListener(action);
		}

		public void AssignBoostButton(UnityEngine.Events.UnityAction action)
		{
			boostButton.onClick.RemoveAllListeners();
			boostButton.onClick.AddListener(action);
			// onBoost is added after the caller's action, so it runs second on each click.
			boostButton.onClick.AddListener(onBoost);
		}

		public void AssignBoostButtonFreePlay(UnityEngine.Events.UnityAction boost, UnityEngine.Events.UnityAction cancel)
		{
			boostButtonFreePlay.Assign(boost, cancel);
		}
		
		ChainReaction formationFeedbackChainReaction;
	}
}
