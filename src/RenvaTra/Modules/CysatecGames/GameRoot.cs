/*
 * Scene root that drives the game. Validation finds the main camera, the backdrop camera and the
 * music under this object. Start initializes the vehicle, registers pooled factories for five
 * effect prefabs and creates the state machine, whose verify hook links every BaseState back to
 * this root. The public methods move the state machine through level loading, briefing, game
 * modes, completion, unloading and main-menu loading. Pause and Play toggle Time.timeScale and a
 * flag that stops the state machine from ticking. The pool and state machine are null until Start
 * runs, so callers must not use them earlier.
 */
using UnityEngine;
using UnityEngine.Audio;
using RenvaTra.InCommon;
using RenvaTra.InCommon.StateMachines;
using RenvaTra.Applications;
using Cysatec.Core.Unlockables;
using RenvaTra.Modules.CysatecGames.States;

namespace RenvaTra.Modules.CysatecGames
{
    public class GameRoot : SceneRoot
    {
        /// <summary>
        /// Carries whether radar currently detects the player; subscribers are assigned through
        /// onDetectedByRadar.
        /// </summary>
        public delegate void RadarDetectionDelegate(bool detected);
        public RadarDetectionDelegate onDetectedByRadar;
		StateMachine stateMachine;

        public Camera camera { get; private set; }
        public Camera backdropCamera { get; private set; }
        public EnvironmentRoot currentEnvironment;
        public MissionRoot currentMission;
        public MainMenuRoot mainMenuScene;
        public PlayerVehicle vehicle;
        public PooledEffect explosionPrefab;
        public PooledEffect checkpointDingPrefab;
        public PooledEffect checkpointDingPerfectPrefab;
        public PooledEffect checkpointMissPrefab;
        public PooledEffect checkpointGoalPrefab;
        ProceduralPool pool;

        /// <summary>
        /// Set by Pause and Play; while true, Update and FixedUpdate skip the state machine.
        /// </summary>
        public bool isPaused { get; private set; }

        public AudioMixerSnapshot menuSnapshot;
        public AudioMixerSnapshot playingSnapshot;
        public AudioMixerSnapshot pausedSnapshot;
        public CysatecMusic music;

        protected override void OnValidateSceneRoot(OperationResultHandler resultHandler)
        {
			camera = GetElement<Camera>("*/Camera");
            backdropCamera = GetElement<Camera>("*/Backdrop Camera");
            music = GetElement<CysatecMusic>("*/Music");
            // Each validation clears the paused flag.
            isPaused = false;
        }

        protected override void OnDisposeSceneRoot()
        {
            pool.Dispose();
            // Nulled after disposal so the disposed pool cannot be reused.
            pool = null;
        }

		void Start()
		{
            vehicle.Initialize();
            pool = new ProceduralPool();
            // Each factory makes an instance of the prefab, parents it under this root and leaves
            // it inactive until SpawnEffect activates it. The name strings are the keys
            // SpawnEffect must use.
            pool.AddItemType<PooledEffect>("Explosion", () =>
            {
                var explosion = Instantiate<PooledEffect>(explosionPrefab);
                explosion.transform.parent = transform;
                explosion.gameObject.SetActive(false);
                return explosion;
            },1);
            pool.AddItemType<PooledEffect>("Checkpoint Ding", () =>
            {
                var ding = Instantiate<PooledEffect>(checkpointDingPrefab);
                ding.transform.parent = transform;
                ding.gameObject.SetActive(false);
                return ding;
            }, 1);
            pool.AddItemType<PooledEffect>("Checkpoint Ding Perfect", () =>
            {
                var ding = Instantiate<PooledEffect>(checkpointDingPerfectPrefab);
                ding.transform.parent = transform;
                ding.gameObject.SetActive(false);
                return ding;
            }, 1);
            pool.AddItemType<PooledEffect>("Checkpoint Miss", () =>
            {
                var ding = Instantiate<PooledEffect>(checkpointMissPrefab);
                ding.transform.parent = transform;
                ding.gameObject.SetActive(false);
                return ding;
            }, 1);
            pool.AddItemType<PooledEffect>("Checkpoint Goal", () =>
            {
                var ding = Instantiate<PooledEffect>(checkpointGoalPrefab);
                ding.transform.parent = transform;
                ding.gameObject.SetActive(false);
                return ding;
            }, 1);
            stateMachine = new StateMachine();
            // Gives each BaseState passing through the hook a reference to this root, so it can
            // reach the vehicle, mission and music; other states pass through unchanged.
            stateMachine.OnVerify = (state) =>
			{
				if (state is BaseState)
				{
					(state as BaseState).root = this;
				}
                return state;
			};

            // Starts the blend to the menu mixer snapshot over 3 seconds.
            menuSnapshot.TransitionTo(3f);

		}
        
        /// <summary>
        /// Takes an instance by registered name, activates and clears it, then places it. The
        /// completion callback deactivates it and returns it under the same name, so each spawned
        /// effect goes back to the pool when it finishes playing.
        /// </summary>
        public void SpawnEffect(string effect, Vector3 position, Quaternion rotation)
        {
            var obj = pool.Get<PooledEffect>(effect);
            obj.gameObject.SetActive(true);
            obj.Clear();
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.Play(() =>
            {
                obj.gameObject.SetActive(false);
                pool.Return<PooledEffect>(effect, obj);
            });
        }

		void Update () 
        {
            if(!isPaused) stateMachine.Update();
		}

        void FixedUpdate()
        {
            // With timeScale at 0 Unity stops calling FixedUpdate anyway; this check also covers
            // the flag set without a time change.
            if (!isPaused) stateMachine.FixedUpdate();
        }

        void OnApplicationPause(bool paused)
        {
            // Forwards app pause to the current state even while the game is paused. The null
            // checks cover a pause that arrives before Start or before any state is set.
            if(stateMachine != null && stateMachine.currentState != null) stateMachine.currentState.OnApplicationPaused(paused);
        }

        public void StartLevel(MissionDefinition mission, int levelIndex, System.Action onComplete)
        {
            stateMachine.ChangeState(new GameLoadLevelState(mission, levelIndex, onComplete));
        }

        public void InitializeGameMode()
        {
            // Throws without an active mission. A mission type not listed below leaves the current
            // state unchanged.
            if (currentMission == null || currentMission.missionDefinition == null) throw new System.Exception("No active mission.");
            switch(currentMission.type)
            {
                case MissionType.Accuracy: stateMachine.ChangeState(new AccuracyGameMode()); break;
                case MissionType.Checkpoints: stateMachine.ChangeState(new CheckpointGameMode()); break;
                case MissionType.Formation: stateMachine.ChangeState(new FormationGameMode()); break;
                case MissionType.Stealth: stateMachine.ChangeState(new StealthGameMode()); break;
                case MissionType.Tutorial: stateMachine.ChangeState(new TutorialGameMode()); break;
                case MissionType.FreePlay: stateMachine.ChangeState(new FreePlayGameMode()); break;
            }
        }

        public void IdleBriefing()
        {
            // Switches to the paused mixer snapshot at once, with a zero transition time.
            pausedSnapshot.TransitionTo(0f);
            stateMachine.ChangeState(new IdleBriefingGameMode());
        }

        public void Play(bool bShowHUD = false)
        {
            if (bShowHUD)
            {
                // Showing the HUD reads the player's boost values, so a current mission with a
                // player must exist when bShowHUD is true.
                currentMission.onShowHUD(true, currentMission.player.boostTank, currentMission.player.isBoosting);
            }
            Time.timeScale = 1f;
            isPaused = false;
            
        }

        public void Pause()
        {
            // Zero time scale freezes deltaTime-based motion, and the flag stops state updates.
            // The HUD is hidden only when a mission and its handler exist.
            Time.timeScale = 0f;
            if(currentMission != null && currentMission.onShowHUD != null) currentMission.onShowHUD(false, 0f, false);
            isPaused = true;
        }

        public void GameConcluded(bool bSuccess)
        {
            stateMachine.ChangeState(new GameCompleteState(bSuccess));
        }

        public void UnloadGame(System.Action onUnload)
        {
            stateMachine.ChangeState(new GameUnloadState(onUnload));
        }

        public void LoadMainMenuScene(System.Action onLoaded)
        {
            stateMachine.ChangeState(new GameLoadMainMenuState(onLoaded));
        }

        public void FadeOutMusic(float duration = 0.4f)
        {
            music.FadeTo(0.0f, duration);
        }

        public void PlayGameMusic(float volume = 1.0f, bool bFade = false, float duration = 0.5f)
        {
            music.PlayGameMusic(volume, bFade, duration);
        }

        public bool IsMusicPlaying()
        {
            return music.IsPlaying();
        }

        public void PlayMenuMusic(float volume = 1.0f, bool bFade = false, float duration = 0.5f)
        {
            music.PlayMenuMusic(volume, bFade, duration);
        }

    }

}
