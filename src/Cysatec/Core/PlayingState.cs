/*
 * Runs the in-mission screen. On Begin it looks up the HUD, pause, settings, calibration, tutorial
 * and message views, binds their buttons and subscribes to the current mission's notifications. It
 * then pauses the game behind the calibration view until the player taps. Most mission events
 * update the HUD directly, but game messages are queued by type, and Update moves at most one
 * message from each queue into its view per frame. The pause menu leads to settings, restart,
 * resume (through calibration again) or quit, and mission success or failure hides the HUD before
 * moving to the result state.
 */
using System;
using System.Collections.Generic;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.UI;
using RenvaTra.ViewCollections;
using UnityEngine;

namespace Cysatec.Core
{
	public class PlayingState : MainBaseState
	{
		/// <summary>
		/// Names passed to GetView; each must match a view registered under guiModule.root or, for
		/// the HUD and message views, guiModule.hudRoot.
		/// </summary>
		const string HUDName = "HUD";
		const string TutorialName = "Tutorial";
		const string CalibrationName = "Calibration";
		const string PauseName = "Pause";
		const string SettingsName = "Settings";
		const string InfoMsgName = "InformationMessage";
		const string FeedbackMsgName = "FeedbackMessage";
		const string WarningMsgName = "WarningMessage";
		const string AlertMsgName = "AlertMessage";
		const string CheckpointMissedName = "CheckpointMissed";
		const string GoodJobName = "GoodJob";

		HUDView HUD;
		TutorialView tutorialView;
		PauseView pauseView;
		SettingsView settingsView;
		CalibrationView calibrationView;
		HUDMsgView InfoView;
		HUDMsgView WarningView;
		HUDMsgView AlertView;
		HUDMsgView FeedbackView;
		CheckpointMissedView missedView;
		GoodJobView goodJobView;

		bool changingState = false;

		/// <summary>
		/// One queued game message: its text key, how long to show it, and optional extra data that
		/// only feedback messages carry.
		/// </summary>
		class MessageInfo
		{
			public string msg;
			public MissionRoot.OptionalMessageInfo optional;
			public float duration;

			public MessageInfo( string m, float d, MissionRoot.OptionalMessageInfo op = null )
			{
				msg = m;
				optional = op;
				duration = d;
			}
		}

		/// <summary>
		/// One first-in, first-out queue per message type; OnGameMessage fills them, Update drains
		/// them and ClearAllMessages empties all four.
		/// </summary>
		List<MessageInfo> informationBuffer = new List<MessageInfo>();
		List<MessageInfo> alertBuffer = new List<MessageInfo>();
		List<MessageInfo> warningBuffer = new List<MessageInfo>();
		List<MessageInfo> feedbackBuffer = new List<MessageInfo>();

		public PlayingState()
			: base()
		{
		}

		public override void Begin()
		{
			base.Begin();

			// A cast to the wrong view type throws here, while a view that is not found gives null
			// and is handled below.
			HUD = (HUDView)guiModule.hudRoot.GetView( HUDName );
			pauseView = (PauseView)guiModule.root.GetView( PauseName );
			settingsView = (SettingsView)guiModule.root.GetView( SettingsName );
			calibrationView = (CalibrationView)guiModule.root.GetView( CalibrationName );
			InfoView = (HUDMsgView)guiModule.hudRoot.GetView( InfoMsgName );
			WarningView = (HUDMsgView)guiModule.hudRoot.GetView( WarningMsgName );
			AlertView = (HUDMsgView)guiModule.hudRoot.GetView( AlertMsgName );
			FeedbackView = (HUDMsgView)guiModule.hudRoot.GetView( FeedbackMsgName );
			tutorialView = (TutorialView)guiModule.root.GetView( TutorialName );
			missedView = (CheckpointMissedView)guiModule.root.GetView( CheckpointMissedName );
			goodJobView = (GoodJobView)guiModule.root.GetView( GoodJobName );


			// A missing view is logged and its setup is skipped; Begin carries on.
			if (HUD == null) {
				Debug.LogError( "Could not retrieve menu: HUD" );
			} else {
				InitializeHUD();
			}

			if (pauseView == null) {
				Debug.LogError( "Could not retrieve menu: Pause" );
			} else {
				InitializePause();
			}

			if (calibrationView == null) {
				Debug.LogError( "Could not retrieve menu: Calibration" );
			} else {
				InitializeCalibration();


				// The calibration view opens first, and the game stays paused until
				// OnCalibrationTap calls Play.
				calibrationView.Show( false, delegate { } );
			}
			

			gameModule.root.currentMission.ResetNotifications(); // a Retry begins a new PlayingState on the same mission
			// These subscriptions route the mission's notifications into the HUD handlers and
			// message queues below.
			gameModule.root.currentMission.onMissionCompleted += OnMissionCompleted;
			gameModule.root.currentMission.onMissionFailed += OnMissionFailed;
			gameModule.root.currentMission.sendGameMessageDelegate += OnGameMessage;
			gameModule.root.currentMission.removeGameMessageDelegate += OnRemoveGameMessage;
			gameModule.root.currentMission.onScoreUpdated += OnUpdateScore;
			gameModule.root.currentMission.onTargetTimeUpdated += OnUpdateTargetTime;
			gameModule.root.currentMission.onLapUpdate += OnUpdateLapCount;
			gameModule.root.currentMission.onAltitudeUpdate += OnAltitudeUpdate;
			gameModule.root.currentMission.onTargetTimeExpired += OnTargetTimeExpired;
			// Boost updates come from the player object rather than from the mission.
			gameModule.root.currentMission.player.onBoostUpdated += OnUpdateBoost;
			gameModule.root.currentMission.onPlaying += OnPlaying;
			gameModule.root.currentMission.onCheckpointDistanceUpdate += OnCheckPointDistance;
			gameModule.root.currentMission.onShowHUD += OnShowHUD;
			gameModule.root.currentMission.onRacingPositionUpdate += OnRacingUpdate;
			gameModule.root.currentMission.onSendLivesUpdate += OnLivesUpdate;
			gameModule.root.currentMission.onResetBoost += OnResetBoost;
			gameModule.root.currentMission.onUpdateMissileLock += OnUpdateMissileLock;
			gameModule.root.currentMission.onCheckpointMiss += OnCheckpointMissed;
			gameModule.root.currentMission.onShowHUDScores += OnShowHUDScores;
			

			// Pausing after InitializeGameMode keeps the mission from running until calibration is
			// tapped.
			gameModule.root.InitializeGameMode();
			gameModule.root.Pause();


			// Tutorial missions are cast to TutorialMissionRoot for their extra events, so the
			// mission object must be of that type when its type is Tutorial.
			if (gameModule.root.currentMission.type == MissionType.Tutorial)
			{
				InitializeTutorial();
				(gameModule.root.currentMission as TutorialMissionRoot).onShowMissedCheckpoint += OnMissed;
				(gameModule.root.currentMission as TutorialMissionRoot).showGoodJob += ShowGoodJob;
				(gameModule.root.currentMission as TutorialMissionRoot).showTutorial += ShowTutorial;
			}

			// Only free play tracks pickups. OnPickupCollected is reached both from this mission
			// event and from each Collectable's onCollect in InitializeFreeFlight, and other modes
			// hide the pickup counter.
			if (gameModule.root.currentMission.type == MissionType.FreePlay)
			{
				gameModule.root.currentMission.onPickupCollected += OnPickupCollected;

				InitializeFreeFlight();
				HUD.ShowPickupsInHUD( true );
			}
			else
			{
				HUD.ShowPickupsInHUD( false );
			}

			// The vehicle is given this state's save objects before UpdateSensitivity runs below.
			gameModule.root.vehicle.saveData = saveData;
			gameModule.root.vehicle.saveSettings = saveSettings;

			// Boost is unlimited only in free play, which is also why OnUpdateBoost ignores boost
			// updates there.
			bool unlimitedBoost = (gameModule.root.currentMission.type == MissionType.FreePlay);
			gameModule.root.vehicle.SetUnlimitedBoost( unlimitedBoost );
			

			gameModule.root.vehicle.UpdateSensitivity();


		}

		/// <summary>
		/// Matches the saved pickup record for this level to every Collectable under the mission,
		/// inactive ones included, then marks each one as collected or not from the save.
		/// </summary>
		void InitializeFreeFlight()
		{
			MissionRoot mission = gameModule.root.currentMission;
			string name = mission.missionDefinition.LevelInfo.missionScene;

			Collectable[] list = mission.gameObject.GetComponentsInChildren<Collectable>( true );
			int[] pickupList = saveCollectables.GetCollectables( name );

			// If the scene's pickup count differs from the saved one, the saved record is resized.
			// For example, 10 saved entries and 12 scene pickups resize it to 12, and each
			// Collectable's Index is then looked up in that record.
			if (pickupList.Length != list.Length)
			{
				Debug.LogWarningFormat( "Pickup list needs to be resized {0} -> {1}", pickupList.Length, list.Length );

				saveCollectables.Resize( name, list.Length );
			}

			HUD.UpdatePickups( saveCollectables.GetCollected( name ), saveCollectables.GetTotal( name ) );

			foreach (Collectable it in list)
			{
				it.Initialize();
				it.mission = mission;

				bool collected = saveCollectables.IsCollectedAtIndex(name, it.Index );

				it.SetCollected( collected );

				// Only uncollected pickups get a collect handler, so a pickup that is already
				// saved is not counted again.
				if (!collected)
				{
					it.onCollect += OnPickupCollected;
				}
			}
		}

		/// <summary>
		/// Records one pickup. It clears the pickup's onCollect so it cannot fire again, marks its
		/// index collected in the save, refreshes the HUD count, and unlocks any items the new
		/// count earns.
		/// </summary>
		void OnPickupCollected( Collectable pickup )
		{
			string name = gameModule.root.currentMission.missionDefinition.LevelInfo.missionScene;

			gameModule.root.vehicle.Pickup();

			pickup.onCollect = null;

			saveCollectables.CollectAtIndex( name, pickup.Index );

			int pickups = saveCollectables.GetCollected(name);
			int total = saveCollectables.GetTotal(name);

			HUD.UpdatePickups( pickups, total );

			// CheckPlayerUnlocks returns the names newly earned at this count; they are saved as
			// unlocked and also added to unlockBuffer, and an empty list changes nothing.
			List<string> newUnlocks = unlockableCollection.CheckPlayerUnlocks(saveData, pickups, name);

			if (newUnlocks.Count > 0)
			{
				saveData.UnlockItems( newUnlocks );
				unlockBuffer.AddRange( newUnlocks );
			}
		}

		/// <summary>
		/// Roll buttons are bound only when a vehicle exists, while the pause and boost buttons are
		/// always bound.
		/// </summary>
		void InitializeHUD()
		{
			if (gameModule.root.vehicle) {
				
				HUD.Initialize( gameModule.root.currentMission.type, languageSettings.stringDatabase, languageSettings.language );

				HUD.rollLeftDown = gameModule.root.vehicle.OnLeftRollDown;
				HUD.rollLeftUp = gameModule.root.vehicle.OnLeftRollUp;
				HUD.rollRightDown = gameModule.root.vehicle.OnRightRollDown;
				HUD.rollRightUp = gameModule.root.vehicle.OnRightRollUp;
			}
			HUD.AssignPauseButton( OnPauseButton );
			
			// Outside free play the boost button gets only a start action; in free play it gets
			// both start and end actions.
			if (gameModule.root.currentMission.type != MissionType.FreePlay)
				HUD.AssignBoostButton(gameModule.root.currentMission.player.BoostStart );
			else
				HUD.AssignBoostButtonFreePlay(gameModule.root.currentMission.player.BoostStart, gameModule.root.currentMission.player.BoostEnd );
		}

		void InitializePause()
		{
			pauseView.InitializeText( saveData, unlockableCollection, gameModule.root.currentMission.missionDefinition, gameModule.root.currentMission.levelIndex );

			pauseView.AssignSettingsButton( OnSettingsButton );
			pauseView.AssignRestartButton( OnRestartButton );
			pauseView.AssignResumeButton( OnResumeButton );
			pauseView.AssignQuitButton( OnQuitButton );
		}

		void InitializeCalibration()
		{
			calibrationView.AssignOnTap( OnCalibrationTap );
		}


		void InitializeTutorial()
		{
			tutorialView.SetOnSkip( OnTutorialTap );
		}


		/// <summary>
		/// Queues the message by type rather than showing it, so Update can show messages one after
		/// another. Only feedback keeps the optional info, and a type not listed here is dropped.
		/// </summary>
		public void OnGameMessage( string msg, MissionRoot.GameMessageTypes msgType, float duration, MissionRoot.OptionalMessageInfo optional = null )
		{
			
			switch (msgType)
			{
			case MissionRoot.GameMessageTypes.Information:
				informationBuffer.Add( new MessageInfo( msg, duration ) );
				break;
			case MissionRoot.GameMessageTypes.Feedback:
				feedbackBuffer.Add( new MessageInfo( msg, duration, optional ) );
				break;
			case MissionRoot.GameMessageTypes.Alert:
				alertBuffer.Add( new MessageInfo( msg, duration ) );
				break;
			case MissionRoot.GameMessageTypes.Warning:
				warningBuffer.Add( new MessageInfo( msg, duration ) );
				break;
			}
		}

		/// <summary>
		/// Hides only the message currently on screen for that type; messages still queued stay,
		/// and Update shows the next one on a later frame.
		/// </summary>
		public void OnRemoveGameMessage( MissionRoot.GameMessageTypes type )
		{
			switch (type)
			{
			case MissionRoot.GameMessageTypes.Information:
				if (InfoView.bShowingMsg)
				{
					InfoView.HideMessage();
				}
				break;
			case MissionRoot.GameMessageTypes.Alert:
				if (AlertView.bShowingMsg)
				{
					AlertView.HideMessage();
				}
				break;
			case MissionRoot.GameMessageTypes.Warning:
				if (WarningView.bShowingMsg)
				{
					WarningView.HideMessage();
				}
				break;
			case MissionRoot.GameMessageTypes.Feedback:
				if (FeedbackView.bShowingMsg)
				{
					FeedbackView.HideMessage();
				}
				break;
			}
		}

		public void OnCheckPointDistance( float distance )
		{
			HUD.UpdateCheckpointDistance( distance );
		}

		public void OnUpdateScore( float newScore )
		{
			HUD.UpdateScore( newScore );
		}

		/// <summary>
		/// Free play skips boost display because its boost is unlimited.
		/// </summary>
		public void OnUpdateBoost( float newBoost, bool bBoosting )
		{
			if (gameModule.root.currentMission.type != MissionType.FreePlay)
				HUD.UpdateBoost( newBoost, bBoosting );
		}

		public void OnUpdateTargetTime( float time )
		{
			HUD.UpdateTargetTime( time );
		}

		public void OnTargetTimeExpired()
		{
			HUD.OnTargetTimeExpired();
		}

		public void OnUpdateLapCount( int lap, float lastLapTime )
		{
			HUD.UpdateLap( lap, lastLapTime );
		}

		public void OnUpdateMissileLock( int amount )
		{
			HUD.UpdateMissileLock( amount );
		}

		public void OnAltitudeUpdate( int warningLevel, float pointRatio )
		{
			HUD.UpdateAltitude( warningLevel, pointRatio );
		}

		public void OnRacingUpdate( int badge, Vector3 screenPos, float distance )
		{
			HUD.UpdateRacing( badge, screenPos, distance );
		}

		/// <summary>
		/// Switches to the paused audio snapshot, clears messages and resets boost, then changes to
		/// MissionSuccessState only after the HUD hide animation finishes.
		/// </summary>
		void OnMissionCompleted( MissionCompleteData data )
		{
			gameModule.root.pausedSnapshot.TransitionTo( 0.0f );

			ClearAllMessages();

			HUD.ResetBoost();

			// Free play uses its own animation names; the same "#hide"/"#hide_freePlay" and
			// "#show"/"#show_freePlay" choice recurs in every show and hide below.
			string hideName = (gameModule.root.currentMission.type != MissionType.FreePlay) ? "#hide" : "#hide_freePlay";

			HUD.HideCustom( hideName, false, delegate {
					
					ChangeState( new MissionSuccessState( data ) );
				} );

		}

		void OnMissionFailed()
		{
			gameModule.root.pausedSnapshot.TransitionTo( 0.0f );

			ClearAllMessages();
			HUD.ResetBoost();

			string hideName = (gameModule.root.currentMission.type != MissionType.FreePlay) ? "#hide" : "#hide_freePlay";

			HUD.HideCustom( hideName, false, delegate {  

					ChangeState( new MissionFailureState() ); 
				} );
		}

		public void OnResetBoost()
		{
			HUD.ResetBoost();
		}

		void OnLivesUpdate( int lives )
		{
			HUD.UpdateLives( lives );
		}

		/// <summary>
		/// The mission's play/stop signal maps straight to showing or hiding the HUD, with default
		/// boost values.
		/// </summary>
		public void OnPlaying( bool playing )
		{
			OnShowHUD( playing );
		}

		/// <summary>
		/// bDisableInput blocks a second press while the pause is animating; OnShowHUD clears it
		/// when the HUD returns.
		/// </summary>
		public void OnPauseButton()
		{
			if (HUD.bDisableInput)
				return;

			HUD.bDisableInput = true;

			ClearAllMessages();

			// The game pauses and the audio switches at once, while the pause view appears only
			// after the HUD hide finishes.
			gameModule.root.Pause();

			gameModule.root.pausedSnapshot.TransitionTo( 0.0f );


			string hideName = (gameModule.root.currentMission.type != MissionType.FreePlay) ? "#hide" : "#hide_freePlay";
			HUD.HideCustom( hideName, false, delegate {

					string pauseName = (gameModule.root.currentMission.type != MissionType.FreePlay) ? "#show" : "#show_freePlay";

					pauseView.ShowCustom( pauseName, false, null );

				} );

		}

		public override void Update()
		{
			base.Update();

			
			// The next message of a type is taken only when its view is not showing one, so
			// messages of one type appear in the order they arrived.
			if (informationBuffer.Count > 0 && !InfoView.bShowingMsg)
			{
				InfoView.ShowMessage( informationBuffer[0].msg, informationBuffer[0].duration, languageSettings );
				informationBuffer.RemoveAt( 0 );
			}

			if (alertBuffer.Count > 0 && !AlertView.bShowingMsg)
			{
				AlertView.ShowMessage( alertBuffer[0].msg, alertBuffer[0].duration, languageSettings );
				alertBuffer.RemoveAt( 0 );
			}

			if (warningBuffer.Count > 0 && !WarningView.bShowingMsg)
			{
				WarningView.ShowMessage( warningBuffer[0].msg, warningBuffer[0].duration, languageSettings );
				warningBuffer.RemoveAt( 0 );
			}
				
			
			// Feedback has no bShowingMsg check, so a queued feedback is shown on the next frame
			// even while another is on screen.
			if (feedbackBuffer.Count > 0 )
			{
				FeedbackView.ShowMessage( feedbackBuffer[0].msg, feedbackBuffer[0].duration, languageSettings, feedbackBuffer[0].optional );
				feedbackBuffer.RemoveAt( 0 );
			}


			// With no active checkpoint, the HUD is given a point 1,000,000 units along world
			// forward instead of a checkpoint position.
			if (gameModule.root.currentMission.activeCheckpoint != null)
			{
				HUD.UpdateHUD( gameModule.root.vehicle, gameModule.root.currentMission.activeCheckpoint.GetClosestPointToPlayer() );
			}
			else
			{
				HUD.UpdateHUD( gameModule.root.vehicle, Vector3.forward * 1000000.0f );
			}
		}

		/// <summary>
		/// Empties every queue and hides all four message views; pausing, mission end, restart and
		/// quit all call it.
		/// </summary>
		public void ClearAllMessages()
		{
			informationBuffer.Clear();
			alertBuffer.Clear();
			feedbackBuffer.Clear();
			warningBuffer.Clear();
			InfoView.HideMessage();
			AlertView.HideMessage();
			FeedbackView.HideMessage();
			WarningView.HideMessage();
		}

		/// <summary>
		/// Settings opens from the pause view: the pause view hides first, then settings shows with
		/// the current saved values.
		/// </summary>
		public void OnSettingsButton()
		{
			pauseView.Hide( false, delegate {
				settingsView.Initialize( saveSettings );
				settingsView.SetOnOk( OnSettingsOk );
				settingsView.Show( false, null );
			} );
			
		}

		/// <summary>
		/// Writes the view's values into the save, reapplies sensitivity to the vehicle and goes
		/// back to the matching pause view. No Play call is made, so the game stays paused.
		/// </summary>
		public void OnSettingsOk()
		{
			settingsView.Hide( false, delegate {
				saveSettings.SetInvert( settingsView.invertToggle.isOn );
				saveSettings.SetSensitivity( settingsView.sensitivitySlider.value );
				saveSettings.SetAutomaticQuality( settingsView.automaticQualityToggle.isOn );
				saveSettings.SetQuality( settingsView.qualitySlider.value );

				saveSettings.Save();

				gameModule.root.vehicle.UpdateSensitivity();

				if (gameModule.root.currentMission.type == MissionType.FreePlay)
				{
					pauseView.ShowCustom( "#show_freePlay", false, null );
				}
				else
				{
					pauseView.Show( false, null );
				}
			} );
		}

		/// <summary>
		/// Restart fades the playing audio back in over 1.5 seconds. After the pause view hides, it
		/// resumes play, clears messages and asks the game module to reset the mission.
		/// </summary>
		public void OnRestartButton()
		{
			gameModule.root.playingSnapshot.TransitionTo( 1.5f );
			pauseView.Hide( false, delegate {
				HUD.ResetBoost();
				gameModule.root.Play();
				ClearAllMessages();
				gameModule.ResetMission();
			} );
		}

		/// <summary>
		/// Resume returns through calibration: bFromPause is passed on to Play by OnCalibrationTap
		/// and reset after the calibration view hides.
		/// </summary>
		public void OnResumeButton()
		{

			gameModule.root.playingSnapshot.TransitionTo( 1.5f );
			pauseView.Hide( false, delegate {
				calibrationView.bFromPause = true;
				calibrationView.Show( false, delegate { } );
			} );
		}

		public void OnQuitButton()
		{
			pauseView.Hide( false, delegate {
				gameModule.root.currentMission.ResetNotifications(); // the game runs on until unloaded: its HUD and end notices no longer reach this state
				gameModule.root.Play();
				HUD.ResetBoost();
				ClearAllMessages();

				// If the FirstReturn key is not yet stored in PlayerPrefs, or the mission is free
				// play, the key is set and the unload targets "main"; otherwise the unload uses
				// its default target.
				if (PlayerPrefs.HasKey( "FirstReturn" ) == false || gameModule.root.currentMission.type == MissionType.FreePlay)
				{
					PlayerPrefs.SetInt( "FirstReturn", 1 );
					ChangeState( new UnloadState( "main" ) );
				}
				else
				{
					ChangeState( new UnloadState() );
				}

			} );

		}

		/// <summary>
		/// Showing re-enables HUD input at once and applies the given boost values after the show
		/// animation; hiding only plays the hide animation.
		/// </summary>
		public void OnShowHUD( bool bShow, float boost = 0.0f, bool bBoosting = false )
		{
			if (bShow)
			{
				HUD.bDisableInput = false;

				string showName = (gameModule.root.currentMission.type != MissionType.FreePlay) ? "#show" : "#show_freePlay";

				HUD.ShowCustom( showName, false, delegate {

						HUD.OnShowComplete();
						HUD.UpdateBoost( boost, bBoosting );
					} );
			}
			else {

				string hideName = (gameModule.root.currentMission.type != MissionType.FreePlay) ? "#hide" : "#hide_freePlay";

				HUD.HideCustom( hideName, false, delegate {

					} );
			}
		}

		public void OnShowHUDScores( bool show )
		{
			HUD.ShowScore( show );
		}

		/// <summary>
		/// Stores the current accelerometer z and y readings as the vehicle's calibration, starts
		/// play and fades the playing audio in over 0.75 seconds, then hides the calibration view.
		/// </summary>
		public void OnCalibrationTap()
		{
			gameModule.root.playingSnapshot.TransitionTo( 0.75f );
			gameModule.root.vehicle.inputInterface.SetCalibration( Input.acceleration.z, Input.acceleration.y );

			gameModule.root.Play( calibrationView.bFromPause );


			calibrationView.Hide( true, delegate {
				calibrationView.bFromPause = false;

			} );
		}

		/// <summary>
		/// A missed checkpoint becomes a 1.5-second feedback message carrying "#feedbackLevel0" as
		/// optional info, so it goes through the same queue as other feedback.
		/// </summary>
		public void OnCheckpointMissed( Checkpoint check )
		{
			
			OnGameMessage( "Info.FeedbackLevel0", MissionRoot.GameMessageTypes.Feedback, 1.5f, new MissionRoot.OptionalMessageInfo( string.Empty, "#feedbackLevel0" ) );
		}

		/// <summary>
		/// The good-job view starts hiding as soon as its show completes.
		/// </summary>
		public void ShowGoodJob()
		{
			goodJobView.Show( false, delegate { 
					goodJobView.Hide( false, delegate { 
						} ); 
				} );
		}

		/// <summary>
		/// Pauses the game and, once the tutorial view is shown, fills it with the title and info
		/// looked up in the string database for the current language; OnTutorialTap later resumes
		/// play.
		/// </summary>
		public void ShowTutorial( string tutorialName, string title, string info )
		{
			gameModule.root.Pause();

			tutorialView.Show( false, delegate {
				tutorialView.SetActiveTutorial( tutorialName, this.languageSettings.stringDatabase.GetFirstMatch( title, this.languageSettings.language ), this.languageSettings.stringDatabase.GetFirstMatch( info, this.languageSettings.language ) );
			} );

		}


		public void OnTutorialTap()
		{
			

			tutorialView.Hide( false, delegate {
				gameModule.root.Play();
			} );

		}

		/// <summary>
		/// Shows the checkpoint-missed view and starts hiding it as soon as the show completes,
		/// without pausing the game.
		/// </summary>
		public void OnMissed()
		{
			
			missedView.Show( false, delegate {
				OnMissedDone();
			} );

		}

		public void OnMissedDone()
		{
			
			missedView.Hide( false, delegate { } );

		}

	}

}
