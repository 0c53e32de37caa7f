/*
 * Persistent hub that survives scene loads. On wake it restores saved preferences, fills the app
 * name into the server paths and store IDs, sets frame rate and quality, and derives GUI_SCALE.
 * Start then loads language strings and products and fills achievements before switching to the
 * home scene. Managers such as EffectManager and AdBox register themselves in its public fields.
 * During a run, STARTING resets state, and generateGroupBlock and generateBlock lay out random
 * blocks ahead of the player, with lastBlockGeneratedPosition carrying the x cursor between calls.
 * Preferences are written on quit and whenever checkIfNeedsRemoveAds runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	// IMPORTANT !
	public static bool DEBUG = false;
	public static bool isTV = false;
	
	public static string APP_NAME = "SunsetJump";
	public static string APP_VERSION_TEXT = "1.0.1";
	/// <summary>
	/// The {0} placeholders here get APP_NAME in Awake. Once filled they contain no placeholder, so
	/// formatting again leaves them unchanged.
	/// </summary>
	public static string APP_SERVER_PATH = "http://www.gamestudio.example/_apps/{0}/";
	public static string REDIRECT_SERVER_PATH = "http://www.gamestudio.example/_redirect/";
	public static string ID_PLAYSTORE = "com.gamestudio.{0}";
	public static string ID_AMAZONSTORE = "com.gamestudio.{0}";
	// -------------------------------------------
	
	public static int APP_VERSION_NUMBER;
	
	public AchievementManager achievementManager;
	public EffectManager effectManager;
	public LevelManager levelManager;
	public MsgBox msgBox;
	public RateBox rateBox;
	public AdBox adBox;
	public GameOver gameOver;
	public Home home;
	public Settings settings;
	public LevelSelect levelSelect;
	public IAPpanel iAPpanel;
    public InAppPurchase plugin_InAppPurchase;
    public GPGSPlugin plugin_GPGS;
    public TwitterPlugin plugin_Twitter;
    public GoogleMobileAdsPlugin plugin_AdMob;
    public ChartBoostPlugin plugin_Chartboost;
	public List<Product> products = new List<Product>();
	public Transform PLAYER;
	public GameObject lastGripPosition;
	public Vector3 lastBlockGeneratedPosition;
	
	public bool ENABLE_CONTROL = true;
	
	public int currentLevel = 1;
	public int block_sequence = 1;
	public int currentScore;
	/// <summary>
	/// Each group places blocks_ahead/2 blocks before the generator_blocks marker and as many after
	/// it: 20 gives 10 plus 10, and with integer division 21 also gives 10 plus 10.
	/// </summary>
	public int blocks_ahead = 20;
	public int blocks_count;

	/// <summary>
	/// item_xtime is reset from item_xtime_initial at each STARTING, and generateBlock stops
	/// offering 2x items once it reaches 4096.
	/// </summary>
	public int item_xtime = 1;
	public int item_xtime_initial = 1;
	public int item_lives;
	public int item_lives_initial;
	public float item_jump;
	public float item_jump_MAX = 8f;
	/// <summary>
	/// Today's date as an integer in yyyyMMdd form, set in Awake from local time; AdBox compares
	/// schedule lines against it.
	/// </summary>
	public int SYS_DATE;
	
	public float TIME_SCALE;
	
	public bool gameLoaded;
	public static int gameHighScore;
	
	/// <summary>
	/// EffectManager plays button sounds only while this is above 0 and multiplies hit and punch
	/// volumes by it. ADS_AVAILABLE set to 0 means ads are removed.
	/// </summary>
	public int VOLUME = 1;
	public int ADS_AVAILABLE = 1;
	
	public int GAMEPLAY_COUNT;
	public int GAMEPLAY_COUNT_ADS;
	public bool show_RATEBOX = true;
	
	public int IAP_COUNT;
	
	// LANGUAGE
	public static int LANGUAGE = 2;
	public static List<int> languagesAvailable = new List<int>();
	public static List<string> languageStrings = new List<string>();
	// -------------------------------------------------------------------------()()
	
	public static float GUI_SCALE = 1f;
	
	void Awake()
	{
		// Keeps this object across the LoadLevel in Start; gameLoaded stops LoadGame from running
		// twice on the same instance.
		DontDestroyOnLoad(gameObject);
		if (!gameLoaded) LoadGame();
		
		Debug.unityLogger.logEnabled = DEBUG;
		// Strips the dots from the version text, so "1.0.1" becomes 101.
		APP_VERSION_NUMBER = int.Parse(APP_VERSION_TEXT.Replace(".",string.Empty));
		APP_SERVER_PATH = string.Format(APP_SERVER_PATH, APP_NAME);
		ID_PLAYSTORE = string.Format(ID_PLAYSTORE, APP_NAME);
		ID_AMAZONSTORE = string.Format(ID_AMAZONSTORE, APP_NAME);
		SYS_DATE = int.Parse(System.DateTime.Now.ToString("yyyyMMdd"));
		TIME_SCALE = Time.timeScale;
		
		Application.targetFrameRate = 60;
		QualitySettings.SetQualityLevel(0, true);
		
		if (Screen.width > Screen.height) isTV = true;
		
		// Portrait scales against a 720-wide layout, and landscape or square against a 1080-tall
		// one. A 1440x2560 screen gives 2.0, capped to 1.5 because it is not TV; a 3840x2160 TV
		// gives 2.0 with no cap.
		if (Screen.width < Screen.height) GUI_SCALE = Screen.width / 720.0f;
		else GUI_SCALE = Screen.height / 1080.0f;
		
		if (!isTV)
			if (GUI_SCALE > 1.5f) GUI_SCALE = 1.5f;
		
		Debug.Log("GUI_SCALE= "+GUI_SCALE);		
	}
	
	void Start()
	{
		// setLanguage must come before fillProducts, because product names are picked from the
		// column given by LANGUAGE.
		setLanguage();
		fillProducts();
		
		achievementManager.fillAchievements();
		
		Application.LoadLevel("_HOME");
	}

	void OnApplicationQuit()
	{
		SaveGame();
	}
	
	void Update()
	{
		if (Input.GetKey(KeyCode.Escape)) StartCoroutine(Exit());	
	}
	
	IEnumerator Exit()
	{
		// On the home screen, the quit prompt appears only when no settings, level select or
		// message box is open, and option 1 quits.
		if (Application.loadedLevelName == "_HOME") {
			if (!settings._visible && !levelSelect._visible && !msgBox._visible) {
				yield return StartCoroutine(msgBox.Confirm(languageStrings[34], languageStrings[35], languageStrings[2], languageStrings[3]));
				if (msgBox.getOption() == 1) Application.Quit();
			}
		} else if (Application.loadedLevelName != "_START" && ENABLE_CONTROL) {
			// Clearing ENABLE_CONTROL first means later Escape presses fail the check above during
			// the fade, so the home scene is loaded once.
			ENABLE_CONTROL = false;
			yield return StartCoroutine(effectManager.fadeOut());
			Application.LoadLevel("_HOME");
		}	
	}

	public void STARTING()
	{
		lastBlockGeneratedPosition = new Vector3();
		
		item_xtime = item_xtime_initial;
		
		// Lives are raised to the initial amount only if below it, so extra lives carried in are
		// kept.
		if (item_lives_initial > item_lives)
			item_lives = item_lives_initial;
		
		currentScore = 0;
		
		generateGroupBlock();
	}
	
	public void generateGroupBlock()
	{
		// BLOCK BARRIER
		if (currentLevel == 2 && Random.Range (0,5)==1)	Instantiate(Resources.Load("generator_fallingStar", typeof(GameObject)), lastBlockGeneratedPosition, Quaternion.identity);
		
		for (int i=0; i<blocks_ahead/2; i++) generateBlock();
		
		Instantiate(Resources.Load("generator_blocks", typeof(GameObject)), lastBlockGeneratedPosition, Quaternion.identity);
		
		for (int i=0; i<blocks_ahead/2; i++) generateBlock();
	}
	
	public void generateBlock()
	{
		int blockType = 0;
		int specialItem = Random.Range(0, 10);
		
		// The integer Range excludes its upper bound, so levels 1 and 2 pick types 1 to 13, levels
		// 3 and 5 pick 1 to 9, and level 4 picks 1 to 11. Any other level keeps type 0.
		if (currentLevel == 1) 		blockType = Random.Range(1, 14);
		else if (currentLevel == 2) blockType = Random.Range(1, 14);
		else if (currentLevel == 3) blockType = Random.Range(1, 10);
		else if (currentLevel == 4) blockType = Random.Range(1, 12);
		else if (currentLevel == 5) blockType = Random.Range(1, 10);
		
		// Types 4 and 5 step x by 4.01 to 7.01 and stay low, with y from -1.01 to 0.01. Others
		// step up to 7.51 with y up to 3.51.
		if (blockType == 4 || blockType == 5) // just a lower block
		{ 
			lastBlockGeneratedPosition.x = lastBlockGeneratedPosition.x + Random.Range(4.01f, 7.01f);
			lastBlockGeneratedPosition.y = Random.Range(-1.01f, 0.01f);
		}
		else
		{
			lastBlockGeneratedPosition.x = lastBlockGeneratedPosition.x + Random.Range(4.01f, 7.51f);
			lastBlockGeneratedPosition.y = Random.Range(-1.01f, 3.51f);
		}
		
		// Loads the prefab "level/type", so level 3 type 7 loads "3/7". The instance is named by
		// block_sequence, which keeps counting across groups.
		GameObject go = Instantiate(Resources.Load(""+currentLevel.ToString()+"/"+blockType, typeof(GameObject)), lastBlockGeneratedPosition, Quaternion.identity) as GameObject;
		go.name = block_sequence.ToString();
		block_sequence++;
		
		// In the first two plays, the block named "2" (sequence has just become 3) gets one
		// power-up picked evenly from three.
		if (GAMEPLAY_COUNT == 0 || GAMEPLAY_COUNT == 1)
		{
			if (block_sequence == 3)
			{
				GameObject newPowerUp;
				int _itemPick = Random.Range (0, 3);
				
				if (_itemPick == 0)
				{
					newPowerUp = Instantiate(Resources.Load("powerUp_item2x", typeof(GameObject)), lastBlockGeneratedPosition, Quaternion.identity) as GameObject;
					// On type 5, the power-up is parented to the block's platform child so it
					// follows that platform's transform.
					if (blockType == 5)
						newPowerUp.transform.parent = go.transform.Find("platform");
					
				} else if (_itemPick == 1)
				{
					newPowerUp = Instantiate(Resources.Load("powerUp_itemLive", typeof(GameObject)), lastBlockGeneratedPosition, Quaternion.identity) as GameObject;
					if (blockType == 5)
						newPowerUp.transform.parent = go.transform.Find("platform");
					
				} else if (_itemPick == 2)
				{
					newPowerUp = Instantiate(Resources.Load("powerUp_itemJump", typeof(GameObject)), lastBlockGeneratedPosition, Quaternion.identity) as GameObject;
					if (blockType == 5)
						newPowerUp.transform.parent = go.transform.Find("platform");
				}
			}
		}

		// SET SPECIAL ITEM
		if (block_sequence > 5) {
			if (specialItem == 1 && item_xtime < 4096 && Random.Range (0,5)==1) // 2X SCORES
			{
				GameObject newItemx2 = Instantiate(Resources.Load("powerUp_item2x", typeof(GameObject)), lastBlockGeneratedPosition, Quaternion.identity) as GameObject; 
				if (blockType == 5)
					newItemx2.transform.parent = go.transform.Find("platform");
			}
			
			if (specialItem == 2 && Random.Range (0,4)==1) // EXTRA LIVE
			{
				GameObject newItemLive = Instantiate(Resources.Load("powerUp_itemLive", typeof(GameObject)), lastBlockGeneratedPosition, Quaternion.identity) as GameObject;
				if (blockType == 5)
					newItemLive.transform.parent = go.transform.Find("platform");
			}
			
			if (specialItem == 3 && Random.Range (0,4)==1) // EXTRA JUMP
			{
				GameObject newItemJump = Instantiate(Resources.Load("powerUp_itemJump", typeof(GameObject)), lastBlockGeneratedPosition, Quaternion.identity) as GameObject;
				if (blockType == 5)
					newItemJump.transform.parent = go.transform.Find("platform");
			}
			
			if (specialItem == 4 && Random.Range (0,2)==1) // FLYER
			{
				Instantiate(Resources.Load("powerUP_container_Flyer", typeof(GameObject)), new Vector3(lastBlockGeneratedPosition.x, 4.5f, 0), Quaternion.identity);
			}
		}
		// ----------
		
		if (blockType == 5)	lastBlockGeneratedPosition.x = lastBlockGeneratedPosition.x + Random.Range(2f, 1.5f);

	}

	/** LOAD SAVED GAME INFORMATION **/
	public void LoadGame()
	{
		// ADS_AVAILABLE is restored only outside DEBUG, so debug runs keep the default of 1.
		if (!DEBUG)	if (PlayerPrefs.HasKey("ADS_AVAILABLE")) ADS_AVAILABLE = PlayerPrefs.GetInt("ADS_AVAILABLE");
		
		if (PlayerPrefs.HasKey("GAMEPLAY_COUNT")) GAMEPLAY_COUNT = PlayerPrefs.GetInt("GAMEPLAY_COUNT");
		if (PlayerPrefs.HasKey("show_RATEBOX")) show_RATEBOX = PlayerPrefs.GetInt("show_RATEBOX")==1?true:false;
		if (PlayerPrefs.HasKey("VOLUME")) VOLUME = PlayerPrefs.GetInt("VOLUME");
		if (PlayerPrefs.HasKey("gameHighScore")) gameHighScore = PlayerPrefs.GetInt("gameHighScore");
		
		if (PlayerPrefs.HasKey("item_xtime_initial")) item_xtime_initial = PlayerPrefs.GetInt("item_xtime_initial");
		if (PlayerPrefs.HasKey("item_lives_initial")) item_lives_initial = PlayerPrefs.GetInt("item_lives_initial");
		if (PlayerPrefs.HasKey("item_lives")) item_lives = PlayerPrefs.GetInt("item_lives");
		if (PlayerPrefs.HasKey("item_xtime_initial")) item_jump_MAX = PlayerPrefs.GetFloat("item_jump_MAX");
		
		// checkIfNeedsRemoveAds ends with SaveGame, so every load writes the preferences straight
		// back.
		checkIfNeedsRemoveAds();
		
		gameLoaded = true;
	}
	
	public void SaveGame()
	{
		PlayerPrefs.SetInt("show_RATEBOX", show_RATEBOX?1:0);
		PlayerPrefs.SetInt("VOLUME", VOLUME);
		PlayerPrefs.SetInt("gameHighScore", gameHighScore);
		PlayerPrefs.SetInt("GAMEPLAY_COUNT", GAMEPLAY_COUNT);
		
		PlayerPrefs.SetInt("item_xtime_initial", item_xtime_initial);
		PlayerPrefs.SetInt("item_lives_initial", item_lives_initial);
		PlayerPrefs.SetInt("item_lives", item_lives);
		PlayerPrefs.SetFloat("item_jump_MAX", item_jump_MAX);
		
		PlayerPrefs.SetInt("ADS_AVAILABLE", ADS_AVAILABLE);
		
		PlayerPrefs.Save();
	}
	
	public int checkIfNeedsRemoveAds()
	{
		// With ads removed, both ad plugin objects are destroyed after 1 and 2 seconds. The
		// current flag is returned either way.
		if (ADS_AVAILABLE == 0) {
			Debug.Log("Ads::Removing Ads");
			Destroy(plugin_AdMob.gameObject, 1f);
			Destroy(plugin_Chartboost.gameObject, 2f);
		}
		
		SaveGame();
		return ADS_AVAILABLE;
	}
	
	public void showInterstitial()
	{
		// Both plugins must still exist; after ad removal, Unity's null check on the destroyed
		// objects makes this false.
		if (plugin_AdMob != null && plugin_Chartboost != null) {
			
			// When GAMEPLAY_COUNT_ADS is 3 or 9, AdMob is tried first; otherwise Chartboost is.
			// Either falls back to the other if it has no interstitial ready.
			if (GAMEPLAY_COUNT_ADS == 3 || GAMEPLAY_COUNT_ADS == 9) {
				
				if (plugin_AdMob.hasInterstitial()) 			plugin_AdMob.showInterstitial();
				else if (plugin_Chartboost.hasInterstitial()) 	plugin_Chartboost.showInterstitial();
				
			} else {
				
				if (plugin_Chartboost.hasInterstitial()) 		plugin_Chartboost.showInterstitial();
				else if (plugin_AdMob.hasInterstitial()) 		plugin_AdMob.showInterstitial();
				
			}
		}
	}
	
	// AUXILIAR
	private void fillProducts()
	{
		products.Clear();
		
		string[] _lines = (Resources.Load("Texts/products") as TextAsset).text.Split(new char[] {'\n'});
		string[] _products_strings = (Resources.Load("Texts/products_strings") as TextAsset).text.Split(new char[] {'\n'});
		
		// Skips the header line and the last line. Field 3 also selects a line in
		// products_strings, offset by one for its header: for example, "2" reads line index 3,
		// column LANGUAGE.
		for (int i=1; i<_lines.Length-1; i++)
		{
			if (_lines[i] != null)
			{
				string[] _words = _lines[i].Split(new char[] {';'});
				
				products.Add(new Product(_words[1], _words[2], _words[3], _products_strings[int.Parse(_words[3])+1].Split(new char[] {';'})[LANGUAGE], _words[4], _words[5], _words[6], _words[7], _words[8]));
			}
		}
	}
	
	private void setLanguage()
	{
		getLanguagesAvailable();
		
		// languagesAvailable[k] flags column k+1, so index 0 maps to LANGUAGE 1. The first
		// system-language match with a non-empty column wins; with no match, LANGUAGE keeps its
		// default of 2.
		if (languagesAvailable[0] == 1 && Application.systemLanguage == SystemLanguage.Indonesian)			{LANGUAGE = 1;	}
		else if (languagesAvailable[1] == 1 && Application.systemLanguage == SystemLanguage.Portuguese)		{LANGUAGE = 2;	} 
		else if (languagesAvailable[2] == 1 && Application.systemLanguage == SystemLanguage.Turkish)		{LANGUAGE = 3;	}
		else if (languagesAvailable[3] == 1 && Application.systemLanguage == SystemLanguage.Italian)		{LANGUAGE = 4;	} 
		else if (languagesAvailable[4] == 1 && Application.systemLanguage == SystemLanguage.German)			{LANGUAGE = 5;	} 
		else if (languagesAvailable[5] == 1 && Application.systemLanguage == SystemLanguage.Hungarian)		{LANGUAGE = 6;	} 
		else if (languagesAvailable[6] == 1 && Application.systemLanguage == SystemLanguage.Japanese)		{LANGUAGE = 7;	} 
		else if (languagesAvailable[7] == 1 && Application.systemLanguage == SystemLanguage.Spanish)			{LANGUAGE = 8;	} 
		else if (languagesAvailable[8] == 1 && Application.systemLanguage == SystemLanguage.Dutch)			{LANGUAGE = 9;	}
		else if (languagesAvailable[9] == 1 && Application.systemLanguage == SystemLanguage.Vietnamese)		{LANGUAGE = 10;	} 
		else if (languagesAvailable[10] == 1 && Application.systemLanguage == SystemLanguage.French)		{LANGUAGE = 11;	}  
		else if (languagesAvailable[11] == 1 && Application.systemLanguage == SystemLanguage.Korean)		{LANGUAGE = 12; } 
		else if (languagesAvailable[12] == 1 && Application.systemLanguage == SystemLanguage.English)		{LANGUAGE = 13; }
		
		if (DEBUG) LANGUAGE = 2; // force portugueuse
		
		fillLanguageStrings();
	}
	
	private void getLanguagesAvailable()
	{
		string[] _lines = (Resources.Load("Texts/language_strings") as TextAsset).text.Split(new char[] {'\n'});
		
		// The second line flags which language columns are filled. Column 0 and the last field are
		// skipped, and setLanguage reads 13 flags, so this line needs at least 15 fields.
		string[] _languagesAvailable = _lines[1].Split(new char[] {';'});
		
		for (int i=1; i<_languagesAvailable.Length-1; i++)
		{
			if (string.IsNullOrEmpty(_languagesAvailable[i]))
				languagesAvailable.Add(0);
			else
				languagesAvailable.Add(1);
		}
	}
	
	private void fillLanguageStrings()
	{
		languageStrings.Clear();
		
		string[] _lines = (Resources.Load("Texts/language_strings") as TextAsset).text.Split(new char[] {'\n'});
		
		// Every line but the last becomes one entry, so languageStrings[34] is line index 34 of
		// the file. "|" and "<br>" become line breaks.
		for (int i=0; i<_lines.Length-1; i++)
		{
			languageStrings.Add(""+_lines[i].Split(new char[] {';'})[LANGUAGE].Replace ("|", System.Environment.NewLine).Replace("<br>", System.Environment.NewLine));
		}
	}
	// --------------------------------------------
}
