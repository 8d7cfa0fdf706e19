/*
 * Runs the game's round loop and the screens around it, keeping one instance in the static
 * Instance field. Start spawns pooled ninja opponents and pickup pieces inside the map bounds and
 * registers everything with AIManager. startGame resets the round counters and raises OnGameStart.
 * getDeadSceneCoroutine ends a round: it saves last and best stats to PlayerPrefs, queues newly
 * earned skins in unlockedSkinList, and opens the first screen of a post-round chain. The close
 * handlers of the screenshot, skin-unlock, rate and revive popups continue that chain in turn,
 * reading the tempPlayer snapshot fields, until the results screen appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using CnControls;
using System.Runtime.InteropServices;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using BravomexAssets.Sources;
using System.IO;

public class GameManager : MonoBehaviour 
{
	/// <summary>
	/// Set by the first Awake to run; other scripts reach the manager through this field.
	/// </summary>
	public static GameManager Instance;
	/// <summary>
	/// Map bounds. SpawnNinjas and SpawnPieces place objects 10 units inside each edge, so each
	/// axis needs a span wider than 20 for that inset range to be non-empty.
	/// </summary>
	public float max_x_position;
	public float max_y_position;
	public float min_x_position;
	public float min_y_position;
	public float mapRange;
	public float initialMoveSpeed;
	public float initialRageCooldown;
	public GameObject deadScene;
	public GameObject mainScene;
	public GameObject inGameScene;
	public GameObject tutorialScene;
	public GameObject getPreviousLevelPopup;
	public GameObject ratePopUp;
	public GameObject screenShotPopUp;
	public GameObject skinUnlockedScreen;
	public GameObject skinsScene;
	public GameObject inGameSceneObjects;
	public GameObject rateButton;
	public GameObject shareGameButton;
	public GameObject facebookLikeButton;
	public GameObject twitterLikeButton;
	public GameObject tutorialShoot;
	public GameObject tutorialDash;
	public GameObject leaderboardPlayerArea;
	public GameObject shootButton;
	public GameObject dashButton;
	public GameObject dashBar;
	public GameObject socialLeaderboardButton;
	public GameObject crossPromotionPanel;
	public GameObject skinUnlockedScreenWeb;
	public GameObject gameAnalyticsObject;
	public GameObject tutorialShootWeb;
	public GameObject tutorialDashWeb;
	public GameObject tutorialWebDashBar;
	public GameObject skinsNextButton;
	public GameObject skinsPrevButton;
	public GameObject rageBar;
	public GameObject levelArea;
	public GameObject playerboard;
	public GameObject connectionLostPanel;
	public GameObject youtubeButton;
	public GameObject instagramButton;
	public GameObject screenshotFlash;
	public GameObject skinsButtonNewIcon;
	public GameObject deadSceneTitle;
	public GameObject matchResultsWeb;
	public GameObject shareFilter;
	public CanvasScaler canvasScaler;
	public Image tutorialWebDashBarCooldownImage;
	public Image tutorialWebDashBarGlowImage;
	public Image unlockedSkinImage;
	public Image unlockedSkinImageWeb;
	public Image screenshotFlashImage;
	public float tutorialWebDashUseMultiplier = 0.275f;
	public float tutorialWebDashCooldown = 1.0f;
	public float gameScreenItemsWebScale = .75f;
	public float rageBarWebOffsetY = .5f;
	public float matchResultsWebOffsetX = 80f;
	public float matchResultsWebOffsetY;
	public Vector2 webScale = new Vector2(.8f,.8f);
	public Vector2 helpButtonWebanchoredPos = new Vector2(603f,-42f);
	public Vector2 helpButtonWebMinAnchor = new Vector2(.5f,.5f);
	public Vector2 helpButtonWebMaxAnchor = new Vector2(.5f,.5f);
	public Vector3 connectionLostPlayerPosition = new Vector3(30f,30f,0f);
	public HorizontalScrollSnap skinsHorizontalScrollSnap;
	public RectTransform deadScreenPlayButton;
	public RectTransform matchResults;
	public RectTransform tutorialButton;
	public RectTransform tempScreenshotParent;
	public RectTransform canvas;
	public RectTransform skinsScrollViewRectTransform;
	public Transform idleAxesParent;
	public Transform leaderBoard;
	public Transform skinsParent;
	public InputField mainSceneInputField;
	public InputField deadSceneInputField;
	public float playerDieTime;
	public int maxLevel = 6;

	public Ninja player;

	/// <summary>
	/// Opponent count for SpawnNinjas; printScores also uses it to set the range of the placeholder
	/// rank.
	/// </summary>
	private static int NUMBER_OF_NINJAS = 35;

	private static int NUMBER_OF_SPAWNINGPIECES = 100;

	public int[] levelTargetProgresses;

	private string skinsNewIconPrefId = "build11";

	public PlayerController playerController;

	public Text tutorialScreenText;

	public Text playerScoreText,playerSurviveTimeText,playerKillText,lastKillText,lastPlayerScoreText,lastSurviveTimeText,bestKillText,bestPlayerScoreText,bestSurviveTimeText,leaderBoardPlayerNameText,leaderBoardPlayerScoreText,reviveLevelText,reviveScoreText,reviveKillText ;

	public Text unlockedSkinName;
	public Text unlockedSkinNameWeb;
	public Text lastKillTextWeb;
	public Text lastPlayerScoreTextWeb;
	public Text lastSurviveTimeTextWeb;
	public Text bestKillTextWeb;
	public Text bestPlayerScoreTextWeb;
	public Text bestSurviveTimeTextWeb;

	public SimpleJoystick joyStick;

	public RawImage screenshotImage;
	public RawImage screenshotTempImage;

	public RectTransform takeScreenshotButton;
	public RectTransform skinsSlider;
	public Button takeScreenshotButtonComponent;

	public EventSystem eventSystem;

	private Vector3 tempScale = Vector3.one;

	private float flashSpeed = 4f;

	public List<GameObject> ninjas;

	public List<Color> colorList;
	public List<Color> ColorListShadow;

	public List<Color> skinColorList;
	public List<Color> skinColorListShadow;

	/// <summary>
	/// Parallel lists that printScores rebuilds on every call; every swap moves both, so index i in
	/// scores and names always refers to the same competitor.
	/// </summary>
	List<int> scores = new List<int>();
	List<string> names = new List<string>();

	public List<string> pNames;

	public List<SkinController> skinsList;
	/// <summary>
	/// Queue of skinsList indices that have been earned but not yet shown. Each popup step takes
	/// element 0 and removes it, so skins appear one at a time in the order they were detected.
	/// </summary>
	List<int> unlockedSkinList;

	public int playerScore;
	public int playerKillCount;
	public int playerCollectPieceCount;
	private int playerRank;

	/// <summary>
	/// Snapshot of the finished round's stats. It outlives the reset of playerDieTime so the revive
	/// popup and the deferred post-round screens can still use it; it is cleared when the revive is
	/// taken or declined.
	/// </summary>
	private int tempPlayerDieTime;
	private int tempPlayerScore;
	private int tempPlayerKill;
	private int tempPlayerCollectPiece;

	/// <summary>
	/// Minimum round score at which the revive offer can appear.
	/// </summary>
	private static int startBiggerThreshold = 400;

	private string secondsSuffix = " s";

	private SkeletonGraphic tutorialShootAnim;
	private SkeletonGraphic tutorialDashAnim;

	private SkeletonGraphic tutorialShootWebAnim;
	private SkeletonGraphic tutorialDashWebAnim;

	private Coroutine tutorialAnimationCoroutine;

	private bool isRated;
	bool isFirstTutorial ;

	bool ratePopUpShowed;

	/// <summary>
	/// Whether the revive offer may still be made. It is cleared when the offer is taken or
	/// declined and set again at the end of each round's death handling.
	/// </summary>
	bool isStartBiggerReady;

	/// <summary>
	/// Set by takeScreenshot during a round. It sends the next death to the screenshot popup and
	/// stops the screenshot button from sliding in further.
	/// </summary>
	bool screenshotTaken;

	/// <summary>
	/// Keeps Update from opening the screenshot button more than once per round; startGame clears
	/// it.
	/// </summary>
	bool screenShotButtonOpened;

	/// <summary>
	/// Filled in Awake from the leaderboard rows; entry i is a row's name label, and that row's
	/// first child is its score label.
	/// </summary>
	private Text[] leaderboardNames;
	private Text[] leaderboardScores;

	public SkeletonGraphic skinBodyAnim;

	public RectTransform skinButtonPanel;
	public RectTransform middlePart;

	private Slot skinBodyCrownSlot;
	private Slot skinBodyHeadSlot;
	private Slot skinBodyHeadShadowSlot;
	private Slot skinBodyHandSlot;
	private Slot skinBodyHandShadowSlot;

	private ScrollRect skinsScrollView;

	private SkinController lastUnlockedSkin;

	/// <summary>
	/// Scratch position shared by both spawn loops.
	/// </summary>
	private Vector3 spawnPosition;

	private Color tempFlashColor;
	/// <summary>
	/// Flash state read each frame by Update: isFlashing keeps ScreenshotFlash running, and
	/// isFlashIncreasing selects the rise or the fall phase.
	/// </summary>
	private bool isFlashIncreasing,isFlashing;

	private bool tutorialWebDashBarStarted;

	/// <summary>
	/// Working position used by takeScreenshotButtonMover.
	/// </summary>
	private Vector3 tempPos;
	/// <summary>
	/// Scratch values for the selection sort in printScores.
	/// </summary>
	private int max;
	int maxIndex;
	private int tempScore;
	string tempName;

	private AudioSource audioSource;

	/// <summary>
	/// Limits printScores to picking one random placeholder rank per round while the score is still
	/// 0; startGame clears it.
	/// </summary>
	bool firstRankFlag ;

	 public static bool hasdonw = false;

	 private DirectoryInfo directoryInfoDataPath;

	public delegate void GameActions();
	/// <summary>
	/// Raised at the end of startGame and at the end of getDeadSceneCoroutine for listeners in
	/// other scripts.
	/// </summary>
	public static event GameActions OnGameStart;
	public static event GameActions OnGameEnd;

	[DllImport("__Internal", EntryPoint = "HideUI")]
	static extern void HideUI();
	[DllImport("__Internal", EntryPoint = "ShowUI")]
	static extern void ShowUI();

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(this);
		}
        QualitySettings.vSyncCount = 0;  // VSync must be disabled
        // Unity ignores targetFrameRate while vSyncCount is non-zero, so the 60 fps cap only
        // applies because VSync is off on the line above.
        Application.targetFrameRate = 60;

		deadSceneInputField.text = PlayerPrefs.GetString("PlayerName");

		tutorialShootAnim = tutorialShoot.GetComponent<SkeletonGraphic>();
		tutorialDashAnim = tutorialDash.GetComponent<SkeletonGraphic>();

		// The last child of leaderBoard is left out, so there is one row fewer than there are
		// children. printScores fills five rows, so leaderBoard needs at least six children.
		leaderboardNames = new Text[leaderBoard.childCount-1];
		leaderboardScores = new Text[leaderBoard.childCount-1];

		for (int i = 0; i < leaderboardNames.Length; i++)
		{
			leaderboardNames[i] = leaderBoard.GetChild(i).GetComponent<Text>();
			leaderboardScores[i] = leaderBoard.GetChild(i).GetChild(0).GetComponent<Text>();
		}

		skinsList = new List<SkinController>();

		for (int i = 0; i < skinsParent.childCount; i++)
		{
			skinsList.Add(skinsParent.GetChild(i).GetComponent<SkinController>());

			// A skin counts as unlocked once its "SkinStatus" pref, keyed by the skin object's
			// name, is nonzero. A missing pref defaults to 0, which means locked.
			if (PlayerPrefs.GetInt("SkinStatus"+skinsList[i].transform.name,0) == 0)
			{
				skinsList[i].isLocked = true;
			}
			else
			{
				skinsList[i].isLocked = false;
			}

		}

		// The equipped index comes straight from prefs and defaults to 0 on a first run, so the
		// first child of skinsParent is the starting skin.
		skinsList[PlayerPrefs.GetInt("EquippedSkinId")].initializeSkin();
		skinsList[PlayerPrefs.GetInt("EquippedSkinId")].equipSkin();

		unlockedSkinList = new List<int>();

		for (int i = 0; i < skinsList.Count; i++)
		{

			// Each locked skin is tested only against its first nonzero requirement, in this
			// order. Stored totals and bests from earlier sessions can qualify a skin, so the
			// queue is rebuilt from prefs on every launch.
			if (skinsList[i].isLocked) 
			{

				if (skinsList[i].killProgressCount > 0) 
				{
					if (PlayerPrefs.GetInt("KillProgressCount") >= skinsList[i].killProgressCount) 
					{
						unlockedSkinList.Add(i);
					}
				}
				else if (skinsList[i].oneGameKillCount > 0) 
				{
					if (PlayerPrefs.GetInt("BestKill") >= skinsList[i].oneGameKillCount) 
					{
						unlockedSkinList.Add(i);
					}
				}
				else if (skinsList[i].scoreCount > 0) 
				{
					if (PlayerPrefs.GetInt("BestScore") >= skinsList[i].scoreCount) 
					{
						unlockedSkinList.Add(i);
					}
				}
				else if (skinsList[i].surviveTime > 0) 
				{
					// Survive time must strictly exceed the requirement, while the other checks
					// accept equality. For example, a requirement of 60 is not met by a best of
					// 60.
					if (PlayerPrefs.GetInt("BestSurviveTime") > skinsList[i].surviveTime) 
					{
						unlockedSkinList.Add(i);
					}
				}
				else if (skinsList[i].oneGameCollectPieceCount > 0) 
				{
					if (PlayerPrefs.GetInt("BestCollectPiece") >= skinsList[i].oneGameCollectPieceCount) 
					{
						unlockedSkinList.Add(i);
					}
				}
				else if (skinsList[i].totalCollectPieceCount > 0) 
				{
					if (PlayerPrefs.GetInt("CollectPieceCount") >= skinsList[i].totalCollectPieceCount) 
					{
						unlockedSkinList.Add(i);
					}
				}

			}

		}

		// While the new-icon pref is still 0, the badge is shown and Awake returns at this point.
		if (PlayerPrefs.GetInt(skinsNewIconPrefId) == 0) 
		{
			skinsButtonNewIcon.SetActive(true);
			return;
		}

		skinsButtonNewIcon.SetActive(false);

		audioSource = GetComponent<AudioSource>();

		directoryInfoDataPath = new DirectoryInfo(Application.dataPath + "/Music/wav/zjzmusic");
    }

	void Start () 
	{ 
		// Nicknames are loaded from a Resources text asset, one per line. Splitting on both CR and
		// LF with empty entries removed handles either line-ending style without producing blank
		// names.
		string[] nicknames = Resources.Load<TextAsset>("nickNames").text.Split(new[] {'\r', '\n'}, System.StringSplitOptions.RemoveEmptyEntries);

		for (int i = 0; i < nicknames.Length; i++)
		{
			pNames.Add(nicknames[i]);
		}

		// Ninjas are spawned before the player is registered, so the player ends up last in
		// AIManager's ninjas and locations lists.
		SpawnNinjas();
		SpawnPieces(NUMBER_OF_SPAWNINGPIECES);

		AIManager.Instance.ninjas.Add(player.transform);
		AIManager.Instance.locations.Add(player.transform.position);

		// getDeadSceneCoroutine reads this counter and only allows the rate popup from the third
		// session on.
		PlayerPrefs.SetInt("SessionCount",PlayerPrefs.GetInt("SessionCount")+1);

		if (PlayerPrefs.GetInt("GameRated",0) == 0) 
		{
			isRated = false;
		}
		else
		{
			isRated = true;
		}
								
		// Pref values 0 to 3 each select one of four social buttons; any other value falls back to
		// the same button as 0.
		if (PlayerPrefs.GetInt("SocialButtonNextId",0) == 0) 
		{
			ChangeSocialPlatformButton(facebookLikeButton);
		}
		else if (PlayerPrefs.GetInt("SocialButtonNextId",0) == 1) 
		{
			ChangeSocialPlatformButton(twitterLikeButton);
		}
		else if (PlayerPrefs.GetInt("SocialButtonNextId",0) == 2) 
		{
			ChangeSocialPlatformButton(youtubeButton);
		}
		else if (PlayerPrefs.GetInt("SocialButtonNextId",0) == 3) 
		{
			ChangeSocialPlatformButton(instagramButton);
		}
		else
		{
			ChangeSocialPlatformButton(facebookLikeButton);
		}

		isStartBiggerReady = true;

		// These labels show the previous session's stats; missing prefs read as 0.
		lastKillText.text = "" + PlayerPrefs.GetInt("LastKill");
		lastPlayerScoreText.text = "" + PlayerPrefs.GetInt("LastScore");
		lastSurviveTimeText.text = "" + PlayerPrefs.GetInt("LastSurviveTime")+"s";

		bestKillText.text = "" + PlayerPrefs.GetInt("BestKill");
		bestPlayerScoreText.text = "" + PlayerPrefs.GetInt("BestScore");
		bestSurviveTimeText.text = "" + PlayerPrefs.GetInt("BestSurviveTime")+"s";

		// A first launch shows the main menu. Later launches go straight to the results screen,
		// and the first queued skin unlock, if there is one, is shown over it.
		if (PlayerPrefs.GetInt("IsFirstPlay") == 0)
		{
			mainScene.SetActive(true);

			deadScene.SetActive(false);
			inGameScene.SetActive(false);		
		}
		else
		{
			deadScene.SetActive(true);
			StartCoroutine(changeSkinBody(PlayerPrefs.GetInt("EquippedSkinId")));

			mainScene.SetActive(false);

			inGameScene.SetActive(false);
			inGameSceneObjects.SetActive(false);

			if (unlockedSkinList.Count > 0) 
			{
				getSkinUnlockScreen(skinsList[unlockedSkinList[0]]);
				unlockedSkinList.Remove(unlockedSkinList[0]);
			}
		}		
	}

	void Update () 
	{
		// The leaderboard is re-sorted every frame while it is visible. The cost grows with the
		// square of the competitor count, which is 36 with the default ninja count.
		if (leaderBoard.gameObject.activeSelf) 
		{
			printScores();			
		}

		// Once the player has been alive for more than 3 seconds of a round, the screenshot button
		// slides in; screenShotButtonOpened limits this to one start per round.
		if (!player.isDead && playerDieTime > 3f && !screenShotButtonOpened) 
		{
			screenShotButtonOpened = true;
			StartCoroutine(takeScreenshotButtonMover(true));
		}

		// Runs the flash fade frame by frame until ScreenshotFlash clears isFlashing.
		if (isFlashing) 
		{
			ScreenshotFlash();
		}
    } 
		
	void SpawnNinjas()
	{
		for (int i = 0; i < NUMBER_OF_NINJAS; i++)
		{
			// z is fixed at 1, and x and y are uniform within the bounds inset by 10.
			spawnPosition = new Vector3(Random.Range(min_x_position + 10, max_x_position - 10), Random.Range(min_y_position + 10, max_y_position - 10), 1f);   
			ninjas.Add(PoolManager.Instance.Spawn("Ninja", spawnPosition, Quaternion.identity));
			// The index i matches the object just added only if ninjas starts empty. pNames must
			// still hold an entry for every ninja, which is 35 by default.
			ninjas[i].GetComponent<Ninja>().SetName(pNames[Random.Range(0,pNames.Count)]);
			// Removing the ninja's name keeps later draws from repeating it, provided SetName
			// stores the picked name as the object's name.
			pNames.Remove(ninjas[i].GetComponent<Ninja>().name);
			// Each ninja's transform and starting position go into AIManager's two lists at
			// matching indices.
			AIManager.Instance.ninjas.Add(ninjas[i].transform);
			AIManager.Instance.locations.Add(ninjas[i].transform.position);
		}

	}

	/// <summary>
	/// The from argument is not used; the call goes straight to startGame.
	/// </summary>
	public void ClickedPlayButton(string from	)
	{
		startGame();
	} 

	void SpawnPieces(int spawnCount)
	{
		for (int i = 0; i < spawnCount; i++)
		{ 
			spawnPosition = new Vector3(Random.Range(min_x_position + 10, max_x_position - 10), Random.Range(min_y_position + 10, max_y_position - 10), 1f);
			PoolManager.Instance.Spawn("Piece", spawnPosition, Quaternion.identity);
		}
	}

	public Color getRandomNinjaColor()
	{
		return colorList[Random.Range(0, colorList.Count)];
	}

	/// <summary>
	/// colorId must be a valid index into colorList. The shadow getter below indexes
	/// ColorListShadow the same way, so the two lists must stay the same length.
	/// </summary>
	public Color getSelectedNinjaColor(int colorId)
	{
		return colorList[colorId];
	}

	public Color getSelectedNinjaShadowColor(int colorId)
	{
		return ColorListShadow[colorId];
	}



	public void startGame()
	{  
		Debug.Log("====> GameManager.startGame");
		screenShotButtonOpened = false;

		// Until the tutorial has been seen, no round starts: the tutorial opens instead, and
		// CloseTutorial marks it seen and calls startGame again. The scene hiding and OnGameStart
		// below still run in this branch.
		if (PlayerPrefs.GetInt("TutorialSeen") == 0)
		{
			getTutorialScene(true);
		}
		else
		{
			// The name comes from the input field of whichever screen started the round. An empty
			// field falls back to a fixed default name.
			if (deadScene.activeSelf) 
			{
				if (deadSceneInputField.text == string.Empty) 
				{
					player.SetName("小飞刀");
				}
				else
				{
					player.SetName(deadSceneInputField.text);
				}
			}
			else
			{
				if (mainSceneInputField.text == string.Empty) 
				{
					player.SetName("小飞刀");
				}
				else
				{
					player.SetName(mainSceneInputField.text);
				}
			}

			// Saved so the results screen's input field is prefilled with it after the round.
			PlayerPrefs.SetString("PlayerName",player.name);

			// The counters are reset here. startFromPreviousLevel relies on this reset happening
			// before it restores the saved stats.
			playerKillCount = 0;
			playerDieTime = 0;
			playerScore = 0;
			playerCollectPieceCount = 0;



			inGameScene.SetActive(true);
			inGameSceneObjects.SetActive(true);
			// Zeroing both axes and re-centering the stick knob clears movement input left over
			// from the last round.
			joyStick.VerticalAxis.Value = 0;
			joyStick.HorizintalAxis.Value = 0;
			joyStick.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector3(-42.9f,-7,0);
			joyStick.resetBase();
			firstRankFlag = false;
			player.gameObject.SetActive(true);
			// The drag threshold goes back to 15 pixels for play; getSkinsScene raises it to 200.
			eventSystem.pixelDragThreshold = 15;
		}
		mainScene.SetActive(false);
		deadScene.SetActive(false);

		screenshotTaken = false;

		if (OnGameStart !=null) 
		{
			OnGameStart();
		}
	}
	/// <summary>
	/// Handles the end of a round after a 0.5 second wait: it updates stats and skin unlocks, then
	/// opens the first screen of the post-round chain. Every branch then reaches the cleanup at the
	/// end, which resets the round timer, hides the player, re-arms the revive offer and raises
	/// OnGameEnd.
	/// </summary>
	public IEnumerator getDeadSceneCoroutine()
	{
		Debug.Log("====> GameManager.getDeadSceneCoroutine");

		yield return new WaitForSeconds(0.5f);

		StartCoroutine(takeScreenshotButtonMover(false));

		// The rate popup needs a third or later session, an unrated game, a round longer than 20 s
		// and a score above 200. RatePopUpShowed is saved, so it shows at most once ever. Example:
		// 25 s with 250 points qualifies, but 25 s with 200 points does not.
		if(PlayerPrefs.GetInt("SessionCount")>=3)
		{
			if (!isRated) 
			{
				if (playerDieTime > 20f && playerScore > 200 && PlayerPrefs.GetInt("RatePopUpShowed") == 0) 
				{
					ratePopUpShowed = true;
					ratePopUp.SetActive(true);

					inGameScene.SetActive(false);
					inGameSceneObjects.SetActive(false);
					deadScene.SetActive(false);

					rateButton.SetActive(false);
					shareGameButton.SetActive(false);

					PlayerPrefs.SetInt("RatePopUpShowed",1);
				}
				else
				{
					ratePopUp.SetActive(false);

					if (PlayerPrefs.GetInt("RatePopUpShowed") == 1) 
					{
						rateButton.SetActive(false);
					}
					else
					{
						rateButton.SetActive(false);
					}

					shareGameButton.SetActive(false);

				}

			}
			else
			{
				ratePopUp.SetActive(false);
				rateButton.SetActive(false);
				shareGameButton.SetActive(false);
			}
		}

		deadSceneInputField.text = PlayerPrefs.GetString("PlayerName");

		playerController.gameCamera.orthographicSize = playerController.initialZoomFactor;

		// Lifetime totals grow by this round's counts.
		PlayerPrefs.SetInt("TotalKillCount",PlayerPrefs.GetInt("TotalKillCount")+playerKillCount);
		PlayerPrefs.SetInt("TotalCollectPieceCount",PlayerPrefs.GetInt("TotalCollectPieceCount")+playerCollectPieceCount);

		lastKillText.text = "" + playerKillCount;
		lastPlayerScoreText.text = "" + (playerScore);
		lastSurviveTimeText.text = "" + (int)playerDieTime+"s";

		PlayerPrefs.SetInt("LastKill",playerKillCount);
		PlayerPrefs.SetInt("LastScore",playerScore);
		PlayerPrefs.SetInt("LastSurviveTime",(int)playerDieTime);

		// Each best is replaced only when it is strictly beaten, and only then is it reported
		// through SocialPlatformsManager; a tie changes neither.
		if (playerKillCount > PlayerPrefs.GetInt("BestKill")) 
		{
			PlayerPrefs.SetInt("BestKill",playerKillCount);
			SocialPlatformsManager.instance.SendKillCount(playerKillCount);
		}

		if (playerScore > PlayerPrefs.GetInt("BestScore")) 
		{
			PlayerPrefs.SetInt("BestScore",playerScore);
			SocialPlatformsManager.instance.SendHighscore(playerScore);
		}

		// Survive time is truncated to whole seconds before the comparison, so 45.9 s counts as
		// 45.
		if ((int)playerDieTime > PlayerPrefs.GetInt("BestSurviveTime")) 
		{
			PlayerPrefs.SetInt("BestSurviveTime",(int)playerDieTime);
			SocialPlatformsManager.instance.SendBestSurviveTime((int)playerDieTime);
		}

		if (playerCollectPieceCount > PlayerPrefs.GetInt("BestCollectPiece"))
		{
			PlayerPrefs.SetInt("BestCollectPiece",playerCollectPieceCount);
		}

		bestKillText.text = "" + PlayerPrefs.GetInt("BestKill");
		bestPlayerScoreText.text = "" + PlayerPrefs.GetInt("BestScore");
		bestSurviveTimeText.text = "" + PlayerPrefs.GetInt("BestSurviveTime") +"s";

		// Uses the same first-nonzero-requirement rule as Awake, but the one-game requirements are
		// tested against this round's values rather than stored bests.
		for (int i = 0; i < skinsList.Count; i++)
		{

			if (skinsList[i].isLocked) 
			{

				if (skinsList[i].killProgressCount > 0) 
				{
					if (PlayerPrefs.GetInt("KillProgressCount") >= skinsList[i].killProgressCount) 
					{
						unlockedSkinList.Add(i);
					}
				}
				else if (skinsList[i].oneGameKillCount > 0) 
				{
					if (playerKillCount >= skinsList[i].oneGameKillCount) 
					{
						unlockedSkinList.Add(i);
					}
				}
				else if (skinsList[i].scoreCount > 0) 
				{
					if (playerScore > skinsList[i].scoreCount) 
					{
						unlockedSkinList.Add(i);
					}
				}
				else if (skinsList[i].surviveTime > 0) 
				{
					if ((int)playerDieTime > skinsList[i].surviveTime) 
					{
						unlockedSkinList.Add(i);
					}
				}
				else if (skinsList[i].totalCollectPieceCount > 0) 
				{
					if (PlayerPrefs.GetInt("CollectPieceCount") >= skinsList[i].totalCollectPieceCount) {
						unlockedSkinList.Add (i);
					}
				} 
				else if (skinsList [i].oneGameCollectPieceCount > 0) 
				{
					if (playerCollectPieceCount > skinsList [i].oneGameCollectPieceCount) {
						unlockedSkinList.Add (i);
					}
				}
			}
		}

		// When no rate popup opened, screens are chosen in this priority order: screenshot popup,
		// queued skin unlock, revive offer, results screen.
		if (!ratePopUpShowed) 
		{
			if (screenshotTaken) 
			{
				getScreenshotScreen();

				// The stats are copied before playerDieTime is reset below, because
				// screenshotCloser runs later and reads only the snapshot.
				tempPlayerDieTime = (int)playerDieTime;
				tempPlayerScore = playerScore;
				tempPlayerKill = playerKillCount;
				tempPlayerCollectPiece = playerCollectPieceCount;
			}
			else
			{

				inGameScene.SetActive(false);
				inGameSceneObjects.SetActive(false);

				if (unlockedSkinList.Count > 0) 
				{
					getSkinUnlockScreen(skinsList[unlockedSkinList[0]]);
					unlockedSkinList.Remove(unlockedSkinList[0]);

								
				}
				else
				{
					// The revive is offered only when the score reaches 400, the offer is still
					// armed and a rewarded ad is available. Example: a 400-point round qualifies,
					// but a 399-point round does not.
					if (playerScore >= startBiggerThreshold  && isStartBiggerReady && AdManager.Instance.CanShowRewardedAd()) 
					{
						Debug.Log("====> GameManager.getDeadSceneCoroutine此处删除了this.getRevivePopup();");

						tempPlayerDieTime = (int)playerDieTime;
						tempPlayerScore = playerScore;
						tempPlayerKill = playerKillCount;
						tempPlayerCollectPiece = playerCollectPieceCount;

						getRevivePopup();
					}
					else
					{
						// Rounds longer than AdManager's minimum play time wait one more second
						// before the results screen.
						if (playerDieTime > AdManager.Instance.InterstitialMinPlayTime ) 
						{
							yield return new WaitForSeconds(1f);
						}
							
						deadScene.SetActive(true);
						StartCoroutine(changeSkinBody(PlayerPrefs.GetInt("EquippedSkinId")));
					}
				}
			}
		}

		// Records that a round has been played, so Start opens the results screen on later
		// launches.
		PlayerPrefs.SetInt("IsFirstPlay",1);

		playerDieTime = 0;
		player.gameObject.SetActive(false);

		playerController.isStartingFromLastLevel = false;

		// Re-armed for the next round even if the revive popup has just opened; taking or
		// declining the offer clears it again.
		isStartBiggerReady = true;

		if (OnGameEnd !=null) 
		{
			OnGameEnd();
		}
	}

	#region TUTORIAL

	/// <summary>
	/// Opens the tutorial on the shoot animation. isFirstTuto decides what CloseTutorial does
	/// afterward: start the round or return to the results screen.
	/// </summary>
	public void getTutorialScene(bool isFirstTuto)
	{
		Debug.Log("====> GameManager.getTutorialScene");
		isFirstTutorial = isFirstTuto;
		mainScene.SetActive(false);
		deadScene.SetActive(false);
		tutorialScene.SetActive(true);

		tutorialShoot.gameObject.SetActive(true);
		tutorialDash.gameObject.SetActive(false);

		tutorialShootAnim.AnimationState.SetAnimation(0, "animation", false);
		// Any earlier animation loop is stopped first, so only one coroutine drives the tutorial
		// at a time.
		if (tutorialAnimationCoroutine != null) StopCoroutine(tutorialAnimationCoroutine);
		tutorialAnimationCoroutine = StartCoroutine(TutorialAnimationRoutine());
	}


	public void CloseTutorial()
	{
		Debug.Log("====> GameManager.CloseTutorial");
		// The animation loop never ends on its own, so it has to be stopped here along with hiding
		// the objects it checks.
		if (tutorialAnimationCoroutine != null) 
		{
			StopCoroutine(tutorialAnimationCoroutine);
			tutorialAnimationCoroutine = null;
		}
		tutorialScene.SetActive(false);
		tutorialShoot.gameObject.SetActive(false);
		tutorialDash.gameObject.SetActive(false);

		if (isFirstTutorial) 
		{
			PlayerPrefs.SetInt("TutorialSeen", 1);
			startGame();
		}
		else
		{
			deadScene.SetActive(true);
			StartCoroutine(changeSkinBody(PlayerPrefs.GetInt("EquippedSkinId")));
		}
	}
		
	#endregion


	#region SCREENSHOT

	/// <summary>
	/// Starts three coroutines together: the button slides out, CaptureScreenshot builds its image,
	/// and TempScreenshotTaker plays the flash and the thumbnail. Setting screenshotTaken also
	/// sends the next death to the screenshot popup.
	/// </summary>
	public void takeScreenshot()
	{
		screenshotTaken = true;
		StartCoroutine(takeScreenshotButtonMover(false));
		StartCoroutine(CaptureScreenshot.instance.TakeScreenshotWithLogoCoroutine());
		StartCoroutine(TempScreenshotTaker());
	}

	IEnumerator TempScreenshotTaker()
	{
		// The button stays disabled until the thumbnail tween completes, which blocks a second
		// capture during the animation.
		takeScreenshotButtonComponent.enabled = false;
		yield return new WaitForEndOfFrame();
		tempFlashColor = Color.white;
		tempFlashColor.a = 0f;
		screenshotFlashImage.color = tempFlashColor;
		screenshotFlash.SetActive(true);
		isFlashIncreasing = true;
		isFlashing = true;
		// Shows whatever texture CaptureScreenshot exposes at this point as the thumbnail.
		screenshotTempImage.texture = CaptureScreenshot.instance.ScreenshotWithLogoTexture;
		tempScreenshotParent.gameObject.SetActive(true);

		// The sequence waits 0.2 s, shrinks to 0.2 scale over 0.2 s, and moves to 40% across and
		// 8% up the canvas over 0.2 s. It then holds for 1 s and slides to the canvas width over
		// 0.5 s, about 2.1 s in all. OnComplete then restores scale, position and the button.
		Sequence sequence = DOTween.Sequence();
		sequence.SetDelay(0.2f)
			.Append(tempScreenshotParent.transform.DOScale(0.2f,0.2f))
			.Append(tempScreenshotParent.DOAnchorPos(new Vector2(canvas.sizeDelta.x*0.4f,canvas.sizeDelta.y*0.08f),0.2f))
			.Append(tempScreenshotParent.DOAnchorPosX(canvas.sizeDelta.x,0.5f).SetDelay(1f))
			.OnComplete(() => 
				{
					tempScreenshotParent.gameObject.SetActive(false);
					tempScreenshotParent.transform.localScale = Vector3.one;
					tempScreenshotParent.anchoredPosition = Vector2.zero;
					takeScreenshotButtonComponent.enabled = true;
				});


	}

	void getScreenshotScreen()
	{
		// The float cast avoids integer division: a 1080x1920 screen gives about 1.78 instead of
		// 1. Only y is stretched; x stays at 1.
		tempScale.y = (float)Screen.height/Screen.width;
		screenshotImage.transform.localScale = tempScale;

		inGameScene.SetActive(false);
		inGameSceneObjects.SetActive(false);

		mainScene.SetActive(false);
		deadScene.SetActive(false);

		screenshotImage.texture = CaptureScreenshot.instance.ScreenshotWithLogoTexture;
		screenShotPopUp.SetActive(true);
	} 

	public void closeScreenShotScreen()
	{
		screenShotPopUp.SetActive(false);

		StartCoroutine(screenshotCloser());
	}

	/// <summary>
	/// Continues the post-round chain from the tempPlayer snapshot after a 0.25 s pause. It shows a
	/// queued skin first, then the revive offer, then an interstitial ad if the round was long
	/// enough and AdManager allows it, and finally the results screen.
	/// </summary>
	IEnumerator screenshotCloser()
	{
		yield return new WaitForSeconds(0.25f);
			
		if (unlockedSkinList.Count > 0) 
		{
			getSkinUnlockScreen(skinsList[unlockedSkinList[0]]);

			unlockedSkinList.Remove(unlockedSkinList[0]);
		}
		else
		{

			if (tempPlayerScore >= startBiggerThreshold && isStartBiggerReady && AdManager.Instance.CanShowRewardedAd()) 
			{
				getRevivePopup();
			}
			else
			{
				if (tempPlayerDieTime > AdManager.Instance.InterstitialMinPlayTime && AdManager.Instance.CanShowInterstitialAd(tempPlayerDieTime)) 
				{
					AdManager.Instance.ShowInterstitialAd();
					yield return new WaitForSeconds(1f);
				}

				yield return new WaitForSeconds(0.5f);
				deadScene.SetActive(true);
				StartCoroutine(changeSkinBody(PlayerPrefs.GetInt("EquippedSkinId")));
			}
		}
	}

	/// <summary>
	/// Alpha rises at flashSpeed (4 per second) up to a cap of 0.45, then falls at a quarter of
	/// that speed. At 60 fps the rise takes about 7 frames and the fall about 27; after that the
	/// overlay is hidden and isFlashing is cleared.
	/// </summary>
	void ScreenshotFlash()
	{
		if (isFlashIncreasing) 
		{
			if (tempFlashColor.a < .45f) 
			{
				tempFlashColor.a += Time.deltaTime * flashSpeed;
				// Clamping at exactly 0.45 makes the next call take the else branch and switch to
				// fading.
				if (tempFlashColor.a >= 0.45f) tempFlashColor.a = 0.45f;

				screenshotFlashImage.color = tempFlashColor;
			}
			else
			{
				isFlashIncreasing = false;
			}
		}
		else
		{
			if (tempFlashColor.a > 0) 
			{
				tempFlashColor.a -= Time.deltaTime * (flashSpeed * 0.25f);

				screenshotFlashImage.color = tempFlashColor;
			}
			else
			{
				isFlashing = false;
				tempFlashColor.a = 0;
				screenshotFlashImage.color = tempFlashColor;
				screenshotFlash.SetActive(false);
			}
		}
	}

	#endregion



	/// <summary>
	/// Shows one earned skin and unlocks it through its SkinController. It also starts a screenshot
	/// capture whose texture skinUnlockScreenSaver copies to screenshotImage 0.5 s later, and then
	/// it refreshes the body preview.
	/// </summary>
	public void getSkinUnlockScreen(SkinController unlockedSkin)
	{
		Debug.Log("====> GameManager.getSkinUnlockScreen=="+unlockedSkin.skinName.text); 
	 
		unlockedSkinImage.sprite = unlockedSkin.bodySprite;
		unlockedSkinName.text = unlockedSkin.skinName.text;

		skinUnlockedScreen.SetActive(true);
		StartCoroutine(CaptureScreenshot.instance.TakeScreenshotWithLogoCoroutine());
		StartCoroutine(skinUnlockScreenSaver());

		lastUnlockedSkin = unlockedSkin;
		unlockedSkin.unlockSkin();

	}

	IEnumerator skinUnlockScreenSaver()
	{
		yield return new WaitForSeconds(0.5f);
		screenshotImage.texture = CaptureScreenshot.instance.ScreenshotWithLogoTexture;

		StartCoroutine(changeSkinBody(PlayerPrefs.GetInt("EquippedSkinId")));
	}

	/// <summary>
	/// Each close shows the next queued skin, so the popup stays up until the queue is empty. After
	/// that, unless the skins scene is open, the chain goes on to the revive offer or an
	/// interstitial ad and then the results screen, using the tempPlayer snapshot.
	/// </summary>
	public void closeSkinUnlockedScreen()
	{
		Debug.Log("====> GameManager.closeSkinUnlockedScreen");
		if (unlockedSkinList.Count > 0) 
		{
			getSkinUnlockScreen(skinsList[unlockedSkinList[0]]);
			unlockedSkinList.Remove(unlockedSkinList[0]);
		}
		else
		{

			skinUnlockedScreen.SetActive(false);

			if (!skinsScene.activeSelf) 
			{
				if (tempPlayerScore >= startBiggerThreshold && isStartBiggerReady && AdManager.Instance.CanShowRewardedAd()) 
				{
					getRevivePopup();
				}
				else
				{
					if (tempPlayerDieTime > AdManager.Instance.InterstitialMinPlayTime && AdManager.Instance.CanShowInterstitialAd(tempPlayerDieTime))  
					{
						AdManager.Instance.ShowInterstitialAd();
					}
						
					deadScene.SetActive(true);
				}
			}
		}

	}


	#region SOCIAL PLATFORMS

	/// <summary>
	/// The saved rated flag keeps the rate popup from appearing again. The results screen returns,
	/// and the store page URL from Utils opens.
	/// </summary>
	public void rateGame()
	{
		PlayerPrefs.SetInt("GameRated",1); 

		isRated = true;
		ratePopUpShowed = false;
		rateButton.SetActive(false);
		ratePopUp.SetActive(false);
		deadScene.SetActive(true);

		StartCoroutine(changeSkinBody(PlayerPrefs.GetInt("EquippedSkinId")));

		Application.OpenURL(Utils.StorePageURLRate);
	}

	public void likeFacebook()
	{
		Debug.Log("====> GameManager.likeFacebook");
	}

	public void followTwitter()
	{
	}

	public void SubscribeToYoutube()
	{
	}

	public void FollowInstagram()
	{
	}

	/// <summary>
	/// Hides all four social buttons and then shows the chosen one, so exactly one is visible.
	/// </summary>
	void ChangeSocialPlatformButton(GameObject nextSocialButton)
	{
		twitterLikeButton.SetActive(false);
		facebookLikeButton.SetActive(false);
		youtubeButton.SetActive(false);
		instagramButton.SetActive(false);

		nextSocialButton.SetActive(true);
	}

	/// <summary>
	/// Opens the unlock screen for the given skin after a 1 s delay.
	/// </summary>
	IEnumerator getSkinUnlockedWithLatency(SkinController skin)
	{
		yield return new WaitForSeconds(1f);
		getSkinUnlockScreen(skin);
	}

	#endregion

	public void getLeaderboard()
	{
		Debug.Log("====> GameManager.getLeaderboard=="+name); 

		SocialPlatformsManager.instance.ShowLeaderboard();
	}

	#region SHARE GAME

	public void shareScreenShotFacebook()
	{
	}

	public void shareScreenShotTwitter()
	{
	}

	public void shareGame()
	{
	}	



	public void shareSkinOnFacebook()
	{
	}

	public void shareSkinOnTwitter()
	{
	}

	/// <summary>
	/// After 3 s, hides the share filter if it is still active.
	/// </summary>
	IEnumerator OpenShareFilter()
	{
		yield return new WaitForSeconds(3f);
		if (shareFilter.activeSelf) 
		{
			shareFilter.SetActive(false);
		}

	}
	#endregion

	/// <summary>
	/// Alternates the two tutorial animations, each played once on track 0, and switches when the
	/// current one reaches its end time. The caption is updated every frame to match whichever
	/// animation is visible. The loop runs until the coroutine is stopped.
	/// </summary>
	IEnumerator TutorialAnimationRoutine()
	{
		while (true) 
		{
			if (tutorialShoot.activeSelf && tutorialShootAnim.AnimationState.GetCurrent(0).AnimationTime  >= tutorialShootAnim.AnimationState.GetCurrent(0).AnimationEnd)
			{
				tutorialShoot.SetActive(false);
				tutorialDash.SetActive(true);
				tutorialDashAnim.AnimationState.SetAnimation(0, "animation", false);
			}
			else if(tutorialDash.activeSelf && tutorialDashAnim.AnimationState.GetCurrent(0).AnimationTime  >= tutorialDashAnim.AnimationState.GetCurrent(0).AnimationEnd)
			{
				tutorialDash.SetActive(false);
				tutorialShoot.SetActive(true);
				tutorialShootAnim.AnimationState.SetAnimation(0, "animation", false);
			}

			if (tutorialShoot.activeSelf) 
			{
				tutorialScreenText.text = "扔你的垃圾击败!\n捡起来继续!";
			}
			else
			{
				tutorialScreenText.text = "滑动方向键逃跑!";
			}
			yield return null;
		}
	}	

	/// <summary>
	/// Slides the screenshot button horizontally 7.5 units per step toward x = 2 (open) or x = 236
	/// (hidden), then snaps to the exact end. From 236, opening takes 32 steps to reach -4, which
	/// is then snapped to 2. Opening stops early if a screenshot is taken or the player dies. Each
	/// wait is a fifth of the last frame time, so in practice the button moves one step per frame.
	/// </summary>
	IEnumerator takeScreenshotButtonMover(bool isOpening)
	{
		tempPos = takeScreenshotButton.anchoredPosition;
		if (isOpening) 
		{
			while (takeScreenshotButton.anchoredPosition.x > 2) 
			{
				if (screenshotTaken || player.isDead) 
				{
					yield break;
				}
				tempPos.x -= 7.5f;
				takeScreenshotButton.anchoredPosition = tempPos;
				yield return new WaitForSeconds(Time.deltaTime * 0.2f);
			}
			tempPos.x = 2;
		}
		else
		{
			while (takeScreenshotButton.anchoredPosition.x < 236) 
			{
				tempPos.x += 7.5f;
				takeScreenshotButton.anchoredPosition = tempPos;
				yield return new WaitForSeconds(Time.deltaTime * 0.2f);
			}
			tempPos.x = 236;
		}
		takeScreenshotButton.anchoredPosition = tempPos;
	}

	/// <summary>
	/// When the rate popup is declined, the rate button is shown again. The next queued skin, if
	/// any, opens along with the results screen.
	/// </summary>
	public void closeRatePopup()
	{
		ratePopUpShowed = false;
		ratePopUp.SetActive(false);
		rateButton.SetActive(true);
		shareGameButton.SetActive(false);
		isRated = false;

		if (unlockedSkinList.Count > 0) 
		{
			getSkinUnlockScreen(skinsList[unlockedSkinList[0]]);
			unlockedSkinList.Remove(unlockedSkinList[0]);
		}

		deadScene.SetActive(true);
		StartCoroutine(changeSkinBody(PlayerPrefs.GetInt("EquippedSkinId")));
	}

	/// <summary>
	/// Fills the revive offer's labels from the snapshot and from the level that PlayerController
	/// reports as previous.
	/// </summary>
	void getRevivePopup()
	{ 
		Debug.Log("====> GameManager.getRevivePopup");
		reviveLevelText.text = playerController.previousLevel.ToString();
		reviveScoreText.text = tempPlayerScore.ToString();
		reviveKillText.text = tempPlayerKill.ToString();

		getPreviousLevelPopup.SetActive(true);
	}

	/// <summary>
	/// Declining the revive clears the snapshot and disarms the offer until the next round ends,
	/// then returns to the results screen.
	/// </summary>
	public void CloseGetPreviousLevelPopup()
	{
		Debug.Log("====> GameManager.CloseGetPreviousLevelPopup");
		getPreviousLevelPopup.SetActive(false);

		tempPlayerDieTime = 0;
		tempPlayerScore = 0;
		tempPlayerKill = 0;
		tempPlayerCollectPiece = 0;

		isStartBiggerReady = false;
		PlayerPrefs.SetInt("StartBiggerReady",0);

		deadScene.SetActive(true);
		StartCoroutine(changeSkinBody(PlayerPrefs.GetInt("EquippedSkinId")));
	}

	/// <summary>
	/// Waits until the SkeletonGraphic has built its skeleton, because the slots cannot be found
	/// before that. The skin name is the id as a string, so id 3 selects skin "3". Skin 0 is tinted
	/// with the player's saved color pair; other skins are set to white so their own art is not
	/// tinted. Crown alpha 0 hides the crown in the preview.
	/// </summary>
	public IEnumerator changeSkinBody(int skinId)
	{
		yield return new WaitWhile(() => skinBodyAnim.Skeleton == null);
		skinBodyCrownSlot = skinBodyAnim.Skeleton.FindSlot("crown");	
		skinBodyHeadSlot =  skinBodyAnim.Skeleton.FindSlot("guy_background");
		skinBodyHeadShadowSlot = skinBodyAnim.Skeleton.FindSlot("guy_shadow");
		skinBodyHandSlot = skinBodyAnim.Skeleton.FindSlot("hand_background");
		skinBodyHandShadowSlot = skinBodyAnim.Skeleton.FindSlot("hand_shadow");

		skinBodyAnim.Skeleton.SetSkin(skinId.ToString());
		// Returning to the setup pose also resets slot colors, so the tints have to be applied
		// after this call.
		skinBodyAnim.Skeleton.SetToSetupPose();
				
		if (skinId == 0) 
		{
			skinBodyHeadSlot.SetColor(colorList[PlayerPrefs.GetInt("PlayerColorId")]);
			skinBodyHeadShadowSlot.SetColor(ColorListShadow[PlayerPrefs.GetInt("PlayerColorId")]);
			skinBodyHandSlot.SetColor(colorList[PlayerPrefs.GetInt("PlayerColorId")]);
			skinBodyHandShadowSlot.SetColor(ColorListShadow[PlayerPrefs.GetInt("PlayerColorId")]);
		}
		else
		{
			skinBodyHeadSlot.SetColor(Color.white);
			skinBodyHeadShadowSlot.SetColor(Color.white);
			skinBodyHandSlot.SetColor(Color.white);
			skinBodyHandShadowSlot.SetColor(Color.white);
		}
				
		skinBodyCrownSlot.A = 0;
	}

	/// <summary>
	/// Raising the drag threshold to 200 pixels means a touch must travel that far before it counts
	/// as a drag. On the first visit only, recorded in a pref, the skins strip slides to 1.91
	/// canvas widths left; later visits reset it to zero. Opening this scene also clears the
	/// new-skins badge permanently.
	/// </summary>
	public void getSkinsScene()
	{
		eventSystem.pixelDragThreshold = 200;
		deadScene.SetActive(false);

		if (PlayerPrefs.GetInt("SlideToPositionBuild11Update") == 0) 
		{
			PlayerPrefs.SetInt("SlideToPositionBuild11Update",1);
			skinsSlider.DOAnchorPosX(canvas.sizeDelta.x*-1.91f,1f).SetDelay(0.2f);
		}
		else
		{
			skinsSlider.localPosition = Vector3.zero;
		}
		skinsScene.SetActive(true);

		if (PlayerPrefs.GetInt(skinsNewIconPrefId) == 0) 
		{
			skinsButtonNewIcon.SetActive(false);
			PlayerPrefs.SetInt(skinsNewIconPrefId,1);
		}
	}

	public void closeSkinsScene()
	{
		eventSystem.pixelDragThreshold = 15;
		deadScene.SetActive(true);
		StartCoroutine(changeSkinBody(PlayerPrefs.GetInt("EquippedSkinId")));
		skinsScene.SetActive(false);
	}

	/// <summary>
	/// The handlers are subscribed only while the object is enabled; OnDisable removes the same
	/// handlers, so a disabled manager receives no ad callbacks.
	/// </summary>
	public void OnEnable()
	{
		AdManager.OnRewardedAdResult += AdManager_OnRewardedAdResult;
		AdManager.OnRewardedAdRemoved += AdManager_OnRewardedAdRemoved;
	}

	public  void OnDisable()
	{
		AdManager.OnRewardedAdResult -= AdManager_OnRewardedAdResult;
		AdManager.OnRewardedAdRemoved -= AdManager_OnRewardedAdRemoved;
	}

	/// <summary>
	/// A fully watched ad restores the snapshot through startFromPreviousLevel. Any other result
	/// disarms the revive, clears the snapshot and starts a fresh round.
	/// </summary>
	void AdManager_OnRewardedAdResult(string placementId, AdManager.AdStatus status, AdManager.RewardedVideoResult result)
	{
		if (result == AdManager.RewardedVideoResult.CLOSE_FINISHED) 
		{
			startFromPreviousLevel();
		}
		else
		{
			isStartBiggerReady = false;
			PlayerPrefs.SetInt("StartBiggerReady",0);

			tempPlayerDieTime = 0;
			tempPlayerScore = 0;
			tempPlayerKill = 0;
			tempPlayerCollectPiece = 0;

			startGame();
		}
	}
		
	/// <summary>
	/// If the ad is removed while the revive popup is open, this is handled the same as declining.
	/// </summary>
	void AdManager_OnRewardedAdRemoved()
	{
		Debug.Log("====> GameManager.AdManager_OnRewardedAdRemoved"); 
		if (getPreviousLevelPopup.activeSelf) 
		{
			CloseGetPreviousLevelPopup();
		}
	}

	public void SendAnalyticEvent(string eventName)
	{
	}

	/// <summary>
	/// Revives straight away without showing an ad.
	/// </summary>
	public void ShowIncentivizedAd()
	{
		Debug.Log("====> GameManager.ShowIncentivizedAd 这里直接复活");
		getPreviousLevelPopup.SetActive(false);
		startFromPreviousLevel();
	}

	/// <summary>
	/// Order matters here. The flag is set before startGame, so it is already true during startGame
	/// and its OnGameStart handlers. The snapshot is copied after startGame because startGame
	/// zeroes the counters. Example: a round that ended on 520 points resumes at 520, and
	/// getPreviousLevel receives 520. The snapshot is then cleared so it cannot be used twice.
	/// </summary>
	public void startFromPreviousLevel()
	{		
		getPreviousLevelPopup.SetActive(false);

		isStartBiggerReady = false;
		PlayerPrefs.SetInt("StartBiggerReady",0);

		playerController.isStartingFromLastLevel = true;
		startGame(); 

		playerKillCount = tempPlayerKill;
		playerDieTime = tempPlayerDieTime;
		playerScore = tempPlayerScore;
		playerCollectPieceCount = tempPlayerCollectPiece;
		playerController.getPreviousLevel(tempPlayerScore);

		tempPlayerScore = 0;
		tempPlayerKill = 0;
		tempPlayerDieTime = 0;
		tempPlayerCollectPiece = 0;
	}

	public void printScores()
	{
		names.Clear();
		scores.Clear();

		for (int i = 0; i < ninjas.Count; i++)
		{
			scores.Add(ninjas[i].GetComponent<Ninja>().score);
			names.Add(ninjas[i].name);
		}
			scores.Add(player.score);
			names.Add(player.name);


		//we should do some sorting on this list so we can see top ten players :)
		for (int i = 0; i < scores.Count; i++)
		{
			// Selection sort in descending order: find the largest score from i onward and swap it
			// into position i. Example: [3,7,5] becomes [7,3,5] and then [7,5,3]. For equal scores
			// the earlier entry stays first, because only a strictly larger score replaces max.
			max = scores[i];
			maxIndex = i;
			for (int a = i;a < scores.Count;a++)
			{
				if (scores[a] > max)
				{
					max = scores[a];
					maxIndex = a;
				}

			}

			tempScore = scores[i];
			scores[i] = scores[maxIndex];
			scores[maxIndex] = tempScore;

			tempName =names[i];
			names[i] = names[maxIndex];
			names[maxIndex] = tempName;

			// The player is found by name, so the rank and crown follow whichever entry carries
			// the player's name. The rank only updates once the score is nonzero, and the crown is
			// shown only at rank 1.
			if (names[i].Equals(player.name)) 
			{
				if (playerScore != 0) 
				{
					playerRank = i+1;
				}				

				if (player.crownSlot != null) 
				{
					if (playerRank != 1) 
					{
						if (player.crownSlot.A == 1) 
						{
							player.crownSlot.A = 0;
						}
					}
					else if (player.crownSlot.A == 0)	
					{
						player.crownSlot.A = 1;
					}
				}
			}

		}

		// The separate player row appears only when the player ranks below the five rows shown.
		if (playerRank > 5) 
		{
			leaderboardPlayerArea.SetActive(true);
		}
		else
		{
			leaderboardPlayerArea.SetActive(false);
		}

		// At score 0, the first call of a round sets a random rank. With 35 ninjas, the integer
		// Random.Range(30, 36) gives 30 to 35, because its upper bound is exclusive.
		if (playerScore == 0 && !firstRankFlag) 
		{
			firstRankFlag = true;
			playerRank = Random.Range(NUMBER_OF_NINJAS-5,NUMBER_OF_NINJAS+1);
		}
			
			
		for (int i = 0; i < 5; i++)
		//We will only show top 5 and player holds one space in the first 5 places
		{
			if (i == 0) 
			{
				// Only the ninja at the top of the sorted list shows a crown; every other ninja's
				// crown is hidden on each call.
				for (int a = 0; a < ninjas.Count; a++)
				{
					if (names[0].Equals(ninjas[a].name)) 
					{
						ninjas[a].GetComponent<Ninja>().crownSlot.A = 1;
					}
					else
					{
						ninjas[a].GetComponent<Ninja>().crownSlot.A = 0;
					}
				}
			}

			if (names[i].Equals(player.name)) 
			{
				// The player's row is drawn in a fixed highlight color, and all other rows are
				// white.
				leaderboardNames[i].color = new Color(0.95686275f,0.96862745f,0.015686275f);
			}
			else
			{
				leaderboardNames[i].color = Color.white;
			}

			// Names of 13 or more characters are cut to 12 and marked with a dot; for example, a
			// 15-character name shows its first 12 characters followed by ".".
			if (names[i].Length < 13) 
			{
				leaderboardNames[i].text = ""+ (i+1) + ". " + names[i];
			}
			else
			{
				leaderboardNames[i].text = ""+ (i+1) + ". " + names[i].Substring(0,12)+".";
			}

			leaderboardScores[i].text = ""+ scores[i];

		}

		playerScoreText.text = "" + playerScore;
		playerSurviveTimeText.text = (int)playerDieTime + secondsSuffix;	
		playerKillText.text = "" + playerKillCount;

		leaderBoardPlayerNameText.text = "" + playerRank+". "+player.name;
		leaderBoardPlayerScoreText.text = ""+playerScore;
	}

}
