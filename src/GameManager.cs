using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

//<summary>
//GameManger class, handle the game
//</summary>
[RequireComponent(typeof(PatternManager), typeof(RunnerSystem))]
[RequireComponent(typeof(GUIController))]
public class GameManager : MonoBehaviour {

	[HideInInspector]
	public float speed = 5f;
	[HideInInspector]
	public int coinMultiply = 1;
	//pause flag
	[HideInInspector]
    public bool isPause = true;

    public bool canInput { get; set; }

    //gameover flag
    [HideInInspector]
    public bool isGameOver;

	public GameObject debugInfo;

	//current distance
	private float distance;

    //full reward start time
    private float rewardStartTime;
		
	//instance
	public static GameManager instance;
  
	public CameraFollow cameraFollow;

    public GameObject pool;
		
	//opening sprint powerup duration
	[HideInInspector]
    public float openingSprintDuration = 1f;

	//current liandian object
	[HideInInspector]
    public LiandianObject curLiandianObj;
  
    private float rewardDuration = 20f;

    private int nextShowDistance = 500;

    public GameManager() {}

    private PatternManager patternManager;
    public RunnerSystem runnerSystem;
    private GUIController guiController;
    private AudioManager audioManager;
    private GameAttribute gameAttribute;
    private InputController inputController;
    private ScreenObstacleManager screenObstacleManager;

    private PlayerController playerControllerLeft;
    private PlayerController playerControllerRight;
    public PlayerController playerControllerHost;

    private GameLevel gameLevel;

    //some spawn pools
    private SpawnPool backdropPool_;
    private SpawnPool obstaclePool_;
    private SpawnPool powerupPool_;
    private SpawnPool coinPool_;
    private SpawnPool fxPool_;

    public delegate void EndOpeningSprintDelegate();
    public EndOpeningSprintDelegate endOpeningSprintDelegate;

    //num of Liandian
    public int numOfLiandian;

    //num of Caping
    public int numOfCaping;
    		
	// Use this for initialization
	void Start () {

        GameAttribute.instance.tagBack = Config.TAG_NOTHING;

        //instance
        instance = this;
        int sprintLevel = GameAttribute.instance.GetNormalValue(501);
        openingSprintDuration = openingSprintDuration + sprintLevel;
        
        CheckGameLevel();
        //speed related
        speed = GameConfig.GetPlayerSpeed(GameStateManager.TotalDistance);
        nextShowDistance = ((int)GameStateManager.TotalDistance / 500) * 500 + 500;
		
		//check debug info
		if (debugInfo != null)
		{
			debugInfo.SetActive(true);
		}
        		
		//init
        backdropPool_ = PoolManager.Pools["BackdropPool"];
        obstaclePool_ = PoolManager.Pools["ObstaclePool"];
        powerupPool_ = PoolManager.Pools["PowerupPool"];
        coinPool_ = PoolManager.Pools["CoinPool"];
        fxPool_ = PoolManager.Pools["FxPool"];

		InitialGame();
		
	}

    void OnDestroy() {
        SetGameSpeed(1f);
        DespawnAllObjects();
    }
	
	// Update is called once per frame
	void Update () {
		
		//debug
        if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			UseOpeningSprint();
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			UseOpeningShield(playerControllerLeft);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			UseOpeningShield(playerControllerRight);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
            playerControllerLeft.CollectPowerUp(PowerUpType.Adiwang, null);
        }

        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            playerControllerLeft.CollectPowerUp(PowerUpType.Tiekucha, null);
        }

		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			playerControllerLeft.CollectPowerUp(PowerUpType.Zhangyu, null);
		}

		if (Input.GetKeyDown(KeyCode.C))
		{
			playerControllerLeft.CollectPowerUp(PowerUpType.Chouma, null);
		}

        if (Input.GetKeyDown(KeyCode.V))
        {
            playerControllerRight.CollectPowerUp(PowerUpType.Chouma, null);
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            playerControllerLeft.SetAgeless(PlayerController.AgelessDuration);
        }

		if (Input.GetKeyDown(KeyCode.F))
		{
			playerControllerLeft.CollectPowerUp(PowerUpType.Fangdumianju, null);
		}

        if (Input.GetKeyDown(KeyCode.G))
        {
            playerControllerRight.CollectPowerUp(PowerUpType.Fangdumianju, null);
        }
		
        if (Input.GetKeyDown(KeyCode.H))
        {
            ToggleRewardScene(!GameAttribute.instance.isRewardScene);
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            ToggleScene();
        }

        if (Input.GetKeyDown(KeyCode.J))
        {
            if (GameAttribute.instance.isRewardScene)
            {
                AddRewardTime();
            }
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            SceneType curScene = runnerSystem.curSceneType;
            runnerSystem.SetSceneType((SceneType)((int)(curScene + 1) % 3));
        }
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
		}
	}

    void FixedUpdate()
    {
        if (runnerSystem != null && playerControllerLeft != null)
        {
            runnerSystem.UpdateCurPos(playerControllerLeft.transform.position.z);
        }
    }

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus == true && GameAttribute.instance.tagBack == Config.TAG_PAUSE && TutorialController.Current == null && GameConfig.isRunning) {
			Pause();
		}
	}
	
	/// <summary>
	/// Initials the game.
	/// </summary>
	private void InitialGame()
	{
		patternManager = PatternManager.instance;
		runnerSystem = RunnerSystem.instance;
		guiController = GUIController.instance;
		audioManager = AudioManager.instance;
		gameAttribute = GameAttribute.instance;
		inputController = InputController.instance;
        screenObstacleManager = ScreenObstacleManager.instance;
		
        if (playerControllerLeft != null)
		{
			Destroy(playerControllerLeft.gameObject);
            playerControllerLeft = null;
		}
        if (playerControllerRight != null)
		{
			Destroy(playerControllerRight.gameObject);
            playerControllerRight = null;
		}
		
		//init patterns
		patternManager.ClearLinePool();
		patternManager.Init();
					
		//init GUI
		guiController.Init();
		
		//init scene
		if (GameAttribute.instance.CurrentScene == SceneType.tCity)
		{
			runnerSystem.SetSceneType(SceneType.tCity);
        }
        else if (GameAttribute.instance.CurrentScene == SceneType.tHutong)
		{
			runnerSystem.SetSceneType(SceneType.tHutong);
		}
		runnerSystem.Init();

		//init game values
		coinMultiply = 1;
		distance = 0f;
		isPause = false;
		isGameOver = false;
        numOfLiandian = 0;
        numOfCaping = 0;
        rewardStartTime = 0f;
        canInput = true;
		
        //init player
        InitPlayer();
		
		//init
		if (GameConfig.isRunning)
        {
            if (GameAttribute.instance.isRewardScene)
            {
                rewardStartTime = Time.time;
            }

			//start game
			StartGame();
		}
		else
		{
			if (gameAttribute.isSinglePlay)
			{
                if (!GameAttribute.instance.HasSingleTutorial)
				{
                    GameObject singleTutorialObj = Resources.Load("Prefabs/Tutorial/tutorial_single_gesture") as GameObject;
                    GameObject tutorialRes = Instantiate(singleTutorialObj) as GameObject;
                    tutorialRes.transform.position = new Vector3(0, 0, 30);

                    GameAttribute.ShowAlert(
                        StringManager.Instance.stringMapper.teach_ing,
                        StringManager.Instance.stringMapper.confirm,
                        new EventDelegate(StartGame),
                        new EventDelegate(SkipTutorial),
                        true
                        );
				} else 
				{
					guiController.ShowStartShopUI();
				}

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic["type"] = StringManager.Instance.stringMapper.single_mode;
                dic["player_type"] = GameAttribute.instance.leftId.ToString();
			} else 
            {
				if (!GameAttribute.instance.HasTwoPlayersTutorial)
				{
                    GameObject multiTutorialObj = Resources.Load("Prefabs/Tutorial/tutorial_multi_gesture") as GameObject;
                    GameObject tutorialRes = Instantiate(multiTutorialObj) as GameObject;
                    tutorialRes.transform.position = new Vector3(0, 0, 30);

                    GameAttribute.ShowAlert(
                        StringManager.Instance.stringMapper.teach_ing,
                        StringManager.Instance.stringMapper.confirm,
                        new EventDelegate(StartGame),
                        new EventDelegate(SkipTutorial),
                        true
                        );
				} else 
				{
					guiController.ShowStartShopUI();
				}

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic["type"] = StringManager.Instance.stringMapper.double_mode;
                dic["player_type"] = GameAttribute.instance.leftId + "_" + GameAttribute.instance.rightId;
			}
		}
	}
	
	private void InitPlayer()
	{
        playerControllerLeft = null;
        playerControllerRight = null;

		GameObject leftPlayerObj = GameObject.Instantiate(Resources.Load(GameConfig.UIKey + GameAttribute.instance.leftId) as GameObject, 
                Vector3.zero, Quaternion.identity) as GameObject;
        playerControllerLeft = leftPlayerObj.GetComponent<PlayerController>();
        playerControllerLeft.skinId = GameAttribute.instance.leftId;
        playerControllerLeft.positionStand = PlayerController.Position.Middle;
        playerControllerHost = playerControllerLeft;

        if (!GameAttribute.instance.isRewardScene)
        {
            playerControllerLeft.life = GameStateManager.leftPlayerState.life;
            playerControllerLeft.respawnTimes = GameStateManager.leftPlayerState.respawnTimes;
        }

		if (!gameAttribute.isSinglePlay)
		{
		    GameObject rightPlayerObj = GameObject.Instantiate(Resources.Load(GameConfig.UIKey + GameAttribute.instance.rightId) as GameObject, 
                    Vector3.zero, Quaternion.identity) as GameObject;
		    playerControllerRight = rightPlayerObj.GetComponent<PlayerController>();
            playerControllerRight.skinId = GameAttribute.instance.rightId;
		    playerControllerLeft.positionStand = PlayerController.Position.Left;
		    playerControllerRight.positionStand = PlayerController.Position.Right;

            if (!GameAttribute.instance.isRewardScene)
            {
                playerControllerRight.life = GameStateManager.rightPlayerState.life;
                playerControllerRight.respawnTimes = GameStateManager.rightPlayerState.respawnTimes;
            }
		}

        if (GameAttribute.instance.isRewardScene)
        {
            if (GameAttribute.instance.isSinglePlay)
            {
                playerControllerLeft.IsHost = true;
            }
            else
            {
                if (playerControllerLeft.HetiPriority > playerControllerRight.HetiPriority)
                {
                    playerControllerLeft.IsHost = true;
                    playerControllerRight.IsHost = false;
                    playerControllerHost = playerControllerLeft;
                }
                else
                {
                    playerControllerLeft.IsHost = false;
                    playerControllerRight.IsHost = true;
                    playerControllerHost = playerControllerRight;
                }
            }
        }

        if (playerControllerLeft != null)
        {
            playerControllerLeft.Hide();
        }

        if (playerControllerRight != null)
        {
            playerControllerRight.Hide();
        }
	}
    private void SetCamera()
    {
        if (playerControllerLeft != null)
        {
            playerControllerLeft.Show();
        }

        if (playerControllerRight != null)
        {
            playerControllerRight.Show();
        }

        //get camera
        cameraFollow = Camera.main.transform.GetComponent<CameraFollow>();

        if (GameAttribute.instance.isSinglePlay || GameAttribute.instance.isRewardScene)
        {
            cameraFollow.followSingle = true;
            cameraFollow.LeftTarget = playerControllerHost.transform;
        }
        else
        {
            cameraFollow.followSingle = false;
            cameraFollow.LeftTarget = playerControllerLeft.transform;
            cameraFollow.RightTarget = playerControllerRight.transform;
        }
    }

    private void InitHetiPlayer()
    {
        playerControllerLeft = null;
        playerControllerRight = null;

        GameObject leftPlayerObj = GameObject.Instantiate(Resources.Load(GameConfig.UIKey + GameAttribute.instance.leftId) as GameObject,
                Vector3.zero, Quaternion.identity) as GameObject;
        playerControllerLeft = leftPlayerObj.GetComponent<PlayerController>();
        playerControllerLeft.skinId = GameAttribute.instance.leftId;
        
        GameObject rightPlayerObj = GameObject.Instantiate(Resources.Load(GameConfig.UIKey + GameAttribute.instance.rightId) as GameObject,
                Vector3.zero, Quaternion.identity) as GameObject;
        playerControllerRight = rightPlayerObj.GetComponent<PlayerController>();
        playerControllerRight.skinId = GameAttribute.instance.rightId;


        if (playerControllerLeft.HetiPriority > playerControllerRight.HetiPriority)
        {
            playerControllerLeft.IsHost = true;
            playerControllerRight.IsHost = false;
            playerControllerHost = playerControllerLeft;
        }
        else
        {
            playerControllerLeft.IsHost = false;
            playerControllerRight.IsHost = true;
            playerControllerHost = playerControllerRight;
        }
        playerControllerHost.positionStand = PlayerController.Position.Middle;
    }
	
	/// <summary>
	/// Starts the game.
	/// </summary>
	public void StartGame()
	{
		GameConfig.isRunning = true;


        SetCamera();
		
		guiController.StartGameUI();
		
		// play city music once on as city scene
		audioManager.PlayCity();
		
		StartCoroutine(UpdatePlayerInfo());

        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerLayer"), LayerMask.NameToLayer("PlayerLayer"));

        if (GameAttribute.instance.isRewardScene && !(GameAttribute.instance.HasShakeTutorial))
        {
            Invoke("ShowRewardTutorial", 1);
        }
	}

    void ShowRewardTutorial()
    {
        PauseGame();
        guiController.ShowRewardTutorial();
    }


    public void HideRewardTutorial()
    {
        guiController.HideRewardTutorial();
        ResumeGame();
        GameAttribute.instance.HasShakeTutorial = true;
    }
	
	/// <summary>
	/// Pauses the game.
	/// </summary>
	private void PauseGame()
	{
		isPause = true;
		gameObject.BroadcastMessage("OnPause", SendMessageOptions.DontRequireReceiver);

		if (playerControllerLeft != null)
		{
			playerControllerLeft.Pause();
		}
		if (playerControllerRight != null)
		{
			playerControllerRight.Pause();
		}

		AudioManager.instance.StopMusic();
		AudioManager.instance.StopSound();
	}

	public void ResumeGame()
	{
		isPause = false;
		isGameOver = false;
		
		gameObject.BroadcastMessage("OnResume", SendMessageOptions.DontRequireReceiver);
		
		if (playerControllerLeft != null)
		{
			playerControllerLeft.Resume();
		}
		
		if (playerControllerRight != null)
		{
			playerControllerRight.Resume();
		}
		
		
		if (TutorialController.Current == null)
		{
	        inputController.SetInputEnable(true);
		}

        this.Invoke("ResumeMusic", 1f); 

		GameAttribute.instance.tagBack = Config.TAG_PAUSE;
	}

    private void ResumeMusic()
    {
        AudioManager.instance.StartMusic();
    }

    public void GameOver()
    {
        if (GameAttribute.instance.isRewardScene)
        {
            ToggleRewardScene(false);
        }
        else
        {
            isGameOver = true;
            PauseGame();

            screenObstacleManager.StopCaping();

            if (curLiandianObj != null)
            {
                curLiandianObj.StopLiandian();
            }

            //show end ui
            GameAttribute.instance.tagBack = Config.TAG_NOTHING;

            if (GUIController.instance != null) {
                GUIController.instance.EnableEndUI();
            }
        }
    }
	
	public void Respawn()
	{
        if (playerControllerLeft != null)
		{
			playerControllerLeft.Respawn();
		}
		
        if (playerControllerRight != null)
		{
            Vector3 posLeft = playerControllerLeft.transform.position;
            Vector3 posRight = playerControllerRight.transform.position;
            playerControllerRight.transform.position = new Vector3(posRight.x, posRight.y, posLeft.z);
			playerControllerRight.Respawn();
		}
		
		guiController.BeginCountDown(3);
		inputController.SetInputEnable(false);

	}

	public void Quit()
	{
		GameStateManager.Reset ();
        Application.LoadLevel("Home");
	}
	
	public void Pause()
	{
		if (!isPause)
		{
			PauseGame();
			inputController.SetInputEnable(false);
			guiController.EnablePauseUI();
		}
	}
	
	public void Resume()
	{
		if (isPause) 
		{
			guiController.DisablePauseUI();
			guiController.BeginCountDown(3);
		}
	}

	private IEnumerator UpdatePlayerInfo()
	{
        while (true)
        {
		    if (GameConfig.isRunning && !isPause && !isGameOver)
		    {

                yield return new WaitForSeconds(0.3f);
					
				
				if (playerControllerLeft != null)
				{
                    guiController.UpdateLeftPlayerInfo();
				}

                if (playerControllerRight != null)
                {
                    guiController.UpdateRightPlayerInfo();
                }

                if (!isPause && !isGameOver)
                {
                    if (!GameAttribute.instance.isRewardScene)
                    {
                        int totalCoin = playerControllerLeft.Coin;

                        if (playerControllerRight != null)
                        {
                            totalCoin += playerControllerRight.Coin;
                        }


                        int numOffsets = 0;

                        int rewardFactor = GameConfig.Reward_Single_Value;

                        if (!GameAttribute.instance.isSinglePlay)
                        {
                            rewardFactor = GameConfig.Reward_Muti_Value;
                        }


                        if (totalCoin < rewardFactor)
                        {
                            numOffsets = (totalCoin * 10) / rewardFactor;
                        }
                        else
                        {
                            numOffsets = 10;
                        }

                        guiController.UpdateRewardValue(numOffsets);

                        if (numOffsets == 10)
                        {
                            ToggleRewardScene(true);
                        }
                    }
                    else
                    {
                        float offsetPercent = 1;

                        if (Time.time - rewardStartTime < rewardDuration)
                        {
                            offsetPercent = 1.05f - (Time.time - rewardStartTime)/rewardDuration;
                        }
                        else
                        {
                            offsetPercent = 0;
                        }
                        guiController.UpdateRewardValue((int)(offsetPercent * 10));

                        if (offsetPercent == 0)
                        {
                            ToggleRewardScene(false);
                        }
                    }
                }
                
			    CheckGameLevel();
			    CheckGameSpeed();

                if (!isPause && !GameAttribute.instance.isRewardScene)
                {
                    float totalDistance = GameStateManager.TotalDistance;
                    if (totalDistance > nextShowDistance)
                    {
                        guiController.ShowCurrentDistance(((int)totalDistance / 100) * 100);
                        nextShowDistance += 500;
                    }
                }
		    } 
            else 
            {

                if (GameConfig.isRunning && rewardStartTime != 0)
                {
                    rewardStartTime += Time.deltaTime;
                }

                yield return 0;
            }
        }
	}

    private void CheckGameLevel()
    {
        double checkDistance = 0;
        if (GameAttribute.instance.isRewardScene)
        {
            checkDistance = GetDisplayDistance();

            if (checkDistance <= GameConfig.runDistanceEasyToNormalForReward)
            {
                gameLevel = GameLevel.Easy;
				PatternManager.instance.ClearLinePool();
            } else if (checkDistance <= GameConfig.runDistanceNormalToHardForReward)
            {
                gameLevel = GameLevel.Normal;
                PatternManager.instance.ClearLinePool();
            } else 
            {
                gameLevel = GameLevel.Hard;    
                PatternManager.instance.ClearLinePool();
            }
        } else 
        {
            checkDistance = GameStateManager.TotalDistance;

            if (GameAttribute.instance.isSinglePlay)
            {
                if (checkDistance <= GameConfig.runDistanceVeasyToEasyForSinglePlayer)
                {
                    gameLevel = GameLevel.Veasy;
                    PatternManager.instance.ClearLinePool();
                } else if (checkDistance <= GameConfig.runDistanceEasyToNormalForSinglePlayer)
                {
                    gameLevel = GameLevel.Easy;
                    PatternManager.instance.ClearLinePool();
                } else if (checkDistance <= GameConfig.runDistanceNormalToHardForSinglePlayer)
                {
                    gameLevel = GameLevel.Normal;
                    PatternManager.instance.ClearLinePool();
                } else 
                {
                    gameLevel = GameLevel.Hard;    
                    PatternManager.instance.ClearLinePool();
                }
            } else 
            {
                if (checkDistance <= GameConfig.runDistanceStupidToVeasyForMultiPlayer)
                {
                    gameLevel = GameLevel.Stupid;
                    PatternManager.instance.ClearLinePool();
                } else if (checkDistance <= GameConfig.runDistanceVeasyToEasyForMultiPlayer)
                {
                    gameLevel = GameLevel.Veasy;
                    PatternManager.instance.ClearLinePool();
                }  else if (checkDistance <= GameConfig.runDistanceEasyToNormalForMultiPlayer)
                {
                    gameLevel = GameLevel.Easy;
                    PatternManager.instance.ClearLinePool();
                } else if (checkDistance <= GameConfig.runDistanceNormalToHardForMultiPlayer)
                {
                    gameLevel = GameLevel.Normal;
                    PatternManager.instance.ClearLinePool();
                } else 
                {
                    gameLevel = GameLevel.Hard;    
                    PatternManager.instance.ClearLinePool();
                }
            }
        }
    }

    private void CheckGameSpeed()
    {
        if (GameAttribute.instance.isRewardScene)
        {
            speed = GameConfig.Speed_Reward;
        } 
        else
        {
            float totalDistance = GameStateManager.TotalDistance;
            float newSpeed = GameConfig.GetPlayerSpeed(totalDistance);
            if (newSpeed > speed)
            {
                guiController.ShowSpeedUp();
            }
            speed = newSpeed;
        }
    }
	
	/// <summary>
	/// Gets the left player.
	/// </summary>
	/// <returns>The left player.</returns>
    public PlayerController GetLeftPlayer()
	{
        return playerControllerLeft;
	}

	/// <summary>
	/// Gets the right player.
	/// </summary>
	/// <returns>The right player.</returns>
    public PlayerController GetRightPlayer()
	{
        return playerControllerRight;
	}

    public PlayerController GetParterner(PlayerController self)
    {
        if (self == null)
        {
            return null;
        }

        if (self == playerControllerLeft)
        {
            return playerControllerRight;
        }
        else if (self == playerControllerRight)
        {
            return playerControllerLeft;
        }

        return null;
    }

	/// <summary>
	/// Gets the player actual speed.
	/// </summary>
	/// <returns>The player speed.</returns>
	public float GetPlayerSpeed()
	{
        if ((playerControllerLeft != null && playerControllerLeft.GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Sprint)
            || (playerControllerRight != null && playerControllerRight.GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Sprint))
		{
			return GameConfig.OpeningSprintSpeed;
		}
        else if ((playerControllerLeft != null && playerControllerLeft.GetCurPowerUpType() == PowerUpType.Adiwang)
            || (playerControllerRight != null && playerControllerRight.GetCurPowerUpType() == PowerUpType.Adiwang))
		{
			return speed * 2;
		}
		else
		{
			return speed;
		}
	}
	
	/// <summary>
	/// Get current distance (distance between the start position and the current position)
	/// </summary>
	/// <returns>The current distance.</returns>
	public float GetCurDistance()
	{
        if (playerControllerLeft != null)
		{
            return playerControllerLeft.transform.position.z;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Get displayed distance (the sum of all runed distance)
	/// </summary>
	/// <returns></returns>
	public float GetDisplayDistance()
	{
    	return distance + GetCurDistance();
	}
	
	/// <summary>
	/// Sets the game speed.
	/// </summary>
	/// <param name="speed">Speed.</param>
	public void SetGameSpeed(float speed)
	{
		if (!isPause)
		{
			GameAttribute.SetGameSpeed(speed);
		}
	}

    public GameLevel GetCurGameLevel()
    {
        return gameLevel;
    }

    public void SkipTutorial()
    {
        if (GameAttribute.instance != null)
        {
            GameAttribute.instance.HasSingleTutorial = true;
            GameAttribute.instance.HasTwoPlayersTutorial = true;

            LoadAsyncController.instance.StartLoadScene("Game");
        }
    }

    //set inpute enable or diable
	public void SetInputEnable(bool enable)
	{
		inputController.SetInputEnable(enable);
	}
	
	public void ShakeCamera()
	{
		if (cameraFollow != null)
		{
			cameraFollow.ActiveShake();
		}
	}

	public bool IsInAdiwang()
	{
        if ((playerControllerLeft != null
                && playerControllerLeft.GetCurPowerUpType() == PowerUpType.Adiwang)
            || (playerControllerRight != null
                && playerControllerRight.GetCurPowerUpType() == PowerUpType.Adiwang))
        {
            return true;
        }

        return false;
	}
	
	/// <summary>
	/// Uses the opening sprint.
	/// </summary>
	public void UseOpeningSprint()
	{
		bool bUse = false;
		
        if (playerControllerLeft != null && playerControllerLeft.GetCurOpeningPowerUpType() == OpeningPowerUpType.NULL)
		{
			bUse = true;
		}
		
        if (playerControllerRight != null && playerControllerRight.GetCurOpeningPowerUpType() != OpeningPowerUpType.NULL)
		{
			bUse = false;
		}
		
        if (bUse && playerControllerLeft != null)
		{
            playerControllerLeft.UseOpeningPowerup(OpeningPowerUpType.Opening_Sprint);
		}
		
		if (bUse && playerControllerRight != null)
		{
		    playerControllerRight.UseOpeningPowerup(OpeningPowerUpType.Opening_Sprint);
		}
		
		if (bUse)
		{
			Invoke("EndOpeningSprint", openingSprintDuration);
		}
	}
	
	/// <summary>
	/// Ends the opening sprint.
	/// </summary>
	private void EndOpeningSprint()
	{
        if (playerControllerLeft != null)
		{
            playerControllerLeft.EndOpeningPowerup(OpeningPowerUpType.Opening_Sprint);
		}
		
		if (playerControllerRight != null)
		{
		    playerControllerRight.EndOpeningPowerup(OpeningPowerUpType.Opening_Sprint);
		}

		int sprintLevel = GameAttribute.instance.GetNormalValue(501);
		ItemNormal sprintItem = (ItemNormal)ItemManager.Instance.GetItemById(501);
		float effect = sprintItem.CostDesList(sprintLevel);
		
		if (effect > 0) {
			distance = effect - GetCurDistance();
		}

		if (endOpeningSprintDelegate != null)
		{
			endOpeningSprintDelegate();
		}
	}

	public void UseOpeningShield(PlayerController user)
	{
		if (user != null) {
			user.UseOpeningPowerup (OpeningPowerUpType.Opening_Shield);
		}
	}

	public void LeftPlayerUseOpeningShield()
	{
		if (playerControllerLeft != null) {
			playerControllerLeft.UseOpeningPowerup(OpeningPowerUpType.Opening_Shield);
		}
	}

	public void RightPlayerUseOpeningShield()
	{
		if (playerControllerRight != null) {
			playerControllerRight.UseOpeningPowerup(OpeningPowerUpType.Opening_Shield);
		}
	}

    public bool IsSprinting()
    {
        if (playerControllerLeft != null && playerControllerLeft.GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Sprint)
        {
            return true;
        }

        return false;
    }
	
	private void DespawnAllObjects()
	{
	    if (backdropPool_ != null)
	    {
	        backdropPool_.DespawnAll();
	    }
	    if (obstaclePool_ != null)
	    {
	        obstaclePool_.DespawnAll();
	    }
	    if (powerupPool_ != null)
	    {
	        powerupPool_.DespawnAll();
	    }
	    if (coinPool_ != null)
	    {
	        coinPool_.DespawnAll();
	    }
	    if (fxPool_ != null)
	    {
	        fxPool_.DespawnAll();
		}	
	}

    private void RecordScore()
    {
        GameStateManager.PlusDistance(GetDisplayDistance());
        distance = 0;

        GameStateManager.leftPlayerState.PlusScore(playerControllerLeft.Score);
        GameStateManager.leftPlayerState.PlusCoin(playerControllerLeft.Coin);
        playerControllerLeft.scoreStr = null;
        playerControllerLeft.coinStr = null;

        if (playerControllerRight != null)
        {
            GameStateManager.rightPlayerState.PlusScore(playerControllerRight.Score);
            GameStateManager.rightPlayerState.PlusCoin(playerControllerRight.Coin);
            playerControllerRight.scoreStr = null;
            playerControllerRight.coinStr = null;
        }
    }
	
    public void ToggleRewardScene(bool isEnter)
    {
        if (isPause || isGameOver)
        {
            return;
        }

        PauseGame();

        RecordScore();

        if (isEnter)
        {
            if (playerControllerLeft != null)
            {
                GameStateManager.leftPlayerState.life = playerControllerLeft.life;

                if (playerControllerLeft.GetCurPowerUpType() == PowerUpType.Fangdumianju)
                {
                    GameStateManager.leftPlayerState.life = playerControllerLeft.life - 1;
                }

                GameStateManager.leftPlayerState.respawnTimes = playerControllerLeft.respawnTimes;
            }

            if (playerControllerRight != null)
            {
                GameStateManager.rightPlayerState.life = playerControllerRight.life;

                if (playerControllerRight.GetCurPowerUpType() == PowerUpType.Fangdumianju)
                {
                    GameStateManager.rightPlayerState.life = playerControllerRight.life - 1;
                }

                GameStateManager.rightPlayerState.respawnTimes = playerControllerRight.respawnTimes;
            }
        }

        GameAttribute.instance.isRewardScene = isEnter;

        LoadAsyncController.instance.StartLoadScene("Game");
    }

    public void ToggleScene()
    {
        if (isPause || isGameOver)
        {
            return;
        }

        PauseGame();

        RecordScore();

        if (playerControllerLeft != null)
	    {
	        GameStateManager.leftPlayerState.life = playerControllerLeft.life;

            if (playerControllerLeft.GetCurPowerUpType() == PowerUpType.Fangdumianju)
            {
                GameStateManager.leftPlayerState.life = playerControllerLeft.life - 1;
            }
            
            GameStateManager.leftPlayerState.respawnTimes = playerControllerLeft.respawnTimes;
		}

        if (playerControllerRight != null)
        {
            GameStateManager.rightPlayerState.life = playerControllerRight.life;

            if (playerControllerRight.GetCurPowerUpType() == PowerUpType.Fangdumianju)
            {
                GameStateManager.rightPlayerState.life = playerControllerRight.life - 1;
            }
            
            GameStateManager.rightPlayerState.respawnTimes = playerControllerRight.respawnTimes;
        }

        if (GameAttribute.instance.CurrentScene == SceneType.tCity)
        {
            GameAttribute.instance.CurrentScene = SceneType.tHutong;
        }
        else if (GameAttribute.instance.CurrentScene == SceneType.tHutong)
        {
            GameAttribute.instance.CurrentScene = SceneType.tCity;
        }
        
        LoadAsyncController.instance.StartLoadScene("Game");
    }

	public void AddRewardTime()
	{
		guiController.FullRewardValue();
		rewardStartTime = Time.time;
	}
}
