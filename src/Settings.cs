/*
 * Drives a settings window that is built once and then shown and hidden by activating its
 * GameObject. Awake caches the child widgets, registers itself with the GameManager and
 * deactivates the window; Show activates it, which runs OnEnable to refresh the remove-ads offer
 * and audio check mark and to start loading the "more games" list from the server. While visible,
 * Update hit-tests each widget and starts the option coroutine with an item code, and the
 * _buttonPressed flag lets one action run at a time. Hide saves the game, plays the closing
 * animation and deactivates the window again.
 */
using UnityEngine;
using System.Collections;

public class Settings : MonoBehaviour {

    private GameManager gameManager = null;

    private string _thisParent  = null;

    /// <summary>
    /// Gate shared by option and Hide: whichever coroutine starts first sets it before its first
    /// yield, so any other press started in the same frame or during its waits does nothing. Hide
    /// never clears it, so OnEnable must reset it or the reopened window would ignore every press.
    /// </summary>
    private bool _buttonPressed = false;
    /// <summary>
    /// Set by OnEnable and cleared by OnDisable; Update handles input only while this is true and
    /// the message box is not showing.
    /// </summary>
    public bool _visible        = false;

    /// <summary>
    /// Three slots filled by fillMoreGames in file order; the entries are created once in Awake and
    /// reused on every opening.
    /// </summary>
    public MoreGames[] moreGames= new MoreGames[3];

    private GUITexture   button_close           = null;

    private GUIText      text_appVersion        = null;

    private Transform     ITEM_1                 = null;
    private Transform     ITEM_2                 = null;
    private Transform     ITEM_3                 = null;
    private Transform     ITEM_4                 = null;
    /// <summary>
    /// Hidden on every OnEnable.
    /// </summary>
    private Transform     ITEM_2_tv              = null;

    private GUITexture   removeAds_touch        = null;
    private GUITexture   removeAds_checked      = null;
    private GUIText      removeAds_price        = null;
    private GUIText      removeAds_priceOld     = null; 
    private GUIText      removeAds_off          = null;
    private GUIText      removeAds_name         = null;
    private Transform    removeAds_offPanel     = null;

    private GUITexture   link_lp                = null;
    private GUITexture   link_fb                = null;
    private GUITexture   link_tw                = null;
    private GUITexture   link_yt                = null;

    private GUITexture   button_leaderboards    = null;
    private GUITexture   button_achievements    = null;
    private GUITexture   button_audio           = null;
    private GUITexture   button_audio_check     = null;
    private GUITexture   button_restore         = null;

    private GUITexture   game1_icon             = null;
    private GUITexture   game2_icon             = null;
    private GUITexture   game3_icon             = null;
    private GUITexture   icon_moreGames         = null;

    private GUIText      game1_name             = null;
    private GUIText      game2_name             = null;
    private GUIText      game3_name             = null;
    private GUIText      text_moreGames         = null;

    private Transform    game1_isNew            = null;
    private Transform    game2_isNew            = null;
    private Transform    game3_isNew            = null;

#region functions

    void Awake(){

        // Needs a GameObject named "Managers" carrying a GameManager; if either is missing this
        // line throws and no widget below is cached.
        gameManager                     = GameObject.Find ("Managers").GetComponent<GameManager>();
        // Registers this window so other code can reach it through the GameManager.
        gameManager.settings                = this;

        button_close                    = this.transform.Find("button_close").GetComponent<GUITexture>();

        ITEM_1                          = this.transform.Find("ITEM_1");
        ITEM_2                          = this.transform.Find("ITEM_2");
        ITEM_3                          = this.transform.Find("ITEM_3");
        ITEM_4                          = this.transform.Find("ITEM_4");
        ITEM_2_tv                       = this.transform.Find("ITEM_2_tv");

        // Each widget is looked up by its path under this window, so renaming or moving a child in
        // the scene breaks the matching line here.
        removeAds_touch                 = this.transform.Find("ITEM_1/touch").GetComponent<GUITexture>();
        removeAds_checked               = this.transform.Find("ITEM_1/checked").GetComponent<GUITexture>();
        removeAds_name                  = this.transform.Find("ITEM_1/name").GetComponent<GUIText>();
        removeAds_price                 = this.transform.Find("ITEM_1/price").GetComponent<GUIText>();
        removeAds_off                   = this.transform.Find("ITEM_1/_off/off").GetComponent<GUIText>();
        removeAds_offPanel              = this.transform.Find("ITEM_1/_off");
        removeAds_priceOld              = this.transform.Find("ITEM_1/_off/priceOld").GetComponent<GUIText>();

        button_leaderboards             = this.transform.Find("ITEM_2/button_leaderboards").GetComponent<GUITexture>();
        button_achievements             = this.transform.Find("ITEM_2/button_achievements").GetComponent<GUITexture>();
        button_audio                    = this.transform.Find("ITEM_2/button_audio").GetComponent<GUITexture>();
        button_audio_check              = this.transform.Find("ITEM_2/button_audio_check").GetComponent<GUITexture>();
        button_restore                  = this.transform.Find("ITEM_2/button_restore").GetComponent<GUITexture>();

        link_lp                         = this.transform.Find("ITEM_3/link_lp").GetComponent<GUITexture>();
        link_fb                         = this.transform.Find("ITEM_3/link_fb").GetComponent<GUITexture>();
        link_tw                         = this.transform.Find("ITEM_3/link_tw").GetComponent<GUITexture>();
        link_yt                         = this.transform.Find("ITEM_3/link_yt").GetComponent<GUITexture>();

        game1_icon                      = this.transform.Find("ITEM_4/1_icon").GetComponent<GUITexture>();
        game1_name                      = this.transform.Find("ITEM_4/1_name").GetComponent<GUIText>();
        game1_isNew                     = this.transform.Find("ITEM_4/1_isNew");

        game2_icon                      = this.transform.Find("ITEM_4/2_icon").GetComponent<GUITexture>();
        game2_name                      = this.transform.Find("ITEM_4/2_name").GetComponent<GUIText>();
        game2_isNew                     = this.transform.Find("ITEM_4/2_isNew");

        game3_icon                      = this.transform.Find("ITEM_4/3_icon").GetComponent<GUITexture>();
        game3_name                      = this.transform.Find("ITEM_4/3_name").GetComponent<GUIText>();
        game3_isNew                     = this.transform.Find("ITEM_4/3_isNew");

        icon_moreGames                  = this.transform.Find("ITEM_4/4_icon_moreGames").GetComponent<GUITexture>();
        text_moreGames                  = this.transform.Find("ITEM_4/4_text_moreGames").GetComponent<GUIText>();

        // The three entries are created here and never replaced, so fillMoreGames writes into
        // these same objects each time the window opens.
        moreGames[0]                    = new MoreGames();
        moreGames[1]                    = new MoreGames();
        moreGames[2]                    = new MoreGames();

        text_appVersion                 = this.transform.Find("_appVersion").GetComponent<GUIText>(); 
        // Joins the app name and version text with " v" between them.
        text_appVersion.text            = "" + GameManager.APP_NAME + " v" + GameManager.APP_VERSION_TEXT;
        
		// The window starts hidden; it only becomes active through Show.
		this.gameObject.SetActiveRecursively(false);

	}

    void OnEnable(){

        // Starts the server fetch at once; the game slots stay hidden until that coroutine fills
        // them, which can be several seconds later.
        StartCoroutine(fillMoreGames());
        button_restore.enabled             = false;

        // When ADS_AVAILABLE is 0 the offer is shown as already bought: check mark on, price,
        // discount panel and touch area hidden.
        if(gameManager.ADS_AVAILABLE == 0){
            removeAds_checked.enabled           = true;
            removeAds_price.enabled             = false;
            removeAds_offPanel.gameObject.SetActive(false);
            removeAds_touch.gameObject.SetActive(false);
        }else{
            // products[0] is the plain offer and products[1] the discounted one; both blocks below
            // run in order, so when both are enabled the second overwrites the texts. Example:
            // both enabled gives products[1]'s price, discount and old price with the panel shown,
            // and products[0] is switched off.
            if(gameManager.products.Count > 0){
                removeAds_checked.enabled       = false;
                removeAds_price.enabled         = true;
                
                if(gameManager.products[0].enabled){
                    removeAds_price.text            = gameManager.products[0].price;
                    removeAds_off.text              = gameManager.products[0].off.ToString();
                    removeAds_priceOld.text         = gameManager.products[0].priceOld;
                    removeAds_offPanel.gameObject.SetActive(false);
                }
                if(gameManager.products[1].enabled){
                    // Turning products[0] off makes the discounted offer the one shown from now
                    // on; option(1) likewise buys products[1].id whenever it is enabled.
                    gameManager.products[0].enabled = false;
                    removeAds_price.text            = gameManager.products[1].price;
                    removeAds_off.text              = gameManager.products[1].off.ToString();
                    removeAds_priceOld.text         = gameManager.products[1].priceOld;
                    removeAds_offPanel.gameObject.SetActive(true);
                }
            }else{
                removeAds_checked.enabled           = false;
                removeAds_price.enabled             = false;
                removeAds_offPanel.gameObject.SetActive(false);
                removeAds_touch.gameObject.SetActive(false);
            }
        }
        // The check mark means sound is off and matches the toggle in option(7): shown only at
        // VOLUME 0.
        if(gameManager.VOLUME == 0){
            button_audio_check.enabled         = true;
        }else{
            button_audio_check.enabled         = false;
        }

        ITEM_2_tv.gameObject.SetActive(false);

        _visible = true;
        // Cleared here because Hide leaves it set when it closes the window.
        _buttonPressed = false;
        
    }
    void OnDisable(){
    
        _visible = false;
        
        // Resets the close button's tint every time the window goes away, so the next showing
        // starts from this fixed tint.
        if(button_close != null){
            button_close.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }

    }

    void Update () {

        // Input is ignored while a message box is up, so dialogs opened by option (the Twitter and
        // restore alerts) block presses behind them.
        if(_visible && !gameManager.msgBox._visible){

            // GetKey is true on every frame the key is held, so this can start Hide many times;
            // only the first gets past _buttonPressed.
            if(Input.GetKey (KeyCode.Escape)){
                StartCoroutine(Hide());
            }

            // Only the first touch and only in its Began phase counts, so a held finger triggers
            // once.
            if(Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began){

                if(button_close.HitTest(Input.touches[0].position)){
                    StartCoroutine(Hide());
                }
                // The remove-ads, restore and game-icon checks also test enabled, because those
                // widgets are switched off when the offer is bought, unavailable or not yet
                // loaded.
                if(removeAds_touch.enabled && removeAds_touch.HitTest(Input.touches[0].position)){
                    // Item codes used by option: 1 remove ads, 100 restore, 2 to 5 the four links,
                    // 6 leaderboards, 66 achievements, 7 audio, 8 to 10 the game slots, 11 the
                    // more-games page.
                    StartCoroutine (option (1));
                }
                if(button_restore.enabled && button_restore.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (100));
                }
                if(link_lp.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (2));
                }
                if(link_fb.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (3));
                }            
                if(link_tw.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (4));
                }
                if(link_yt.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (5));
                }
                if(button_leaderboards.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (6));
                }
                if(button_achievements.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (66));
                }
                if(button_audio.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (7));
                }
                if(game1_icon.enabled && game1_icon.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (8));
                }
                if(game2_icon.enabled && game2_icon.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (9));
                }
                if(game3_icon.enabled && game3_icon.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (10));
                }
                if(icon_moreGames.HitTest(Input.touches[0].position)){
                    StartCoroutine (option (11));
                }

            }

            // Same hit tests for a left mouse click; if a touch and a click land in one frame,
            // _buttonPressed lets only the first option run.
            if(Input.GetMouseButtonDown (0)){

                if(button_close.HitTest(Input.mousePosition)){
                    StartCoroutine(Hide());
                }
                if(removeAds_touch.enabled && removeAds_touch.HitTest(Input.mousePosition)){
                    StartCoroutine( option (1));
                }
                if(button_restore.enabled && button_restore.HitTest(Input.mousePosition)){
                    StartCoroutine( option (100));
                }
                if(link_lp.HitTest(Input.mousePosition)){
                    StartCoroutine( option (2));
                }
                if(link_fb.HitTest(Input.mousePosition)){
                    StartCoroutine( option (3));
                }                
                if(link_tw.HitTest(Input.mousePosition)){
                    StartCoroutine( option (4));
                }
                if(link_yt.HitTest(Input.mousePosition)){
                    StartCoroutine( option (5));
                }
                if(button_leaderboards.HitTest(Input.mousePosition)){
                    StartCoroutine( option (6));
                }
                if(button_achievements.HitTest(Input.mousePosition)){
                    StartCoroutine( option (66));
                }
                if(button_audio.HitTest(Input.mousePosition)){
                    StartCoroutine( option (7));
                }
                if(game1_icon.enabled && game1_icon.HitTest(Input.mousePosition)){
                    StartCoroutine( option (8));
                }
                if(game2_icon.enabled && game2_icon.HitTest(Input.mousePosition)){
                    StartCoroutine( option (9));
                }
                if(game3_icon.enabled && game3_icon.HitTest(Input.mousePosition)){
                    StartCoroutine( option (10));
                }
                if(icon_moreGames.HitTest(Input.mousePosition)){
                    StartCoroutine( option (11));
                }

            }
        }

    }
    /// <summary>
    /// Hides all three game slots, downloads moreGames.txt, parses up to three entries into
    /// moreGames, then reveals each qualifying slot once its icon has arrived.
    /// </summary>
    IEnumerator fillMoreGames(){
        
        game1_icon.enabled    = false;
        game1_name.enabled    = false;
        game2_icon.enabled    = false;
        game2_name.enabled    = false;
        game3_icon.enabled    = false;
        game3_name.enabled    = false;
        
        game1_isNew.gameObject.SetActive(false);
        game2_isNew.gameObject.SetActive(false);
        game3_isNew.gameObject.SetActive(false);

        WWW text_file           = new WWW(GameManager.APP_SERVER_PATH + "moreGames.txt");
        int attempt             = 0;
        
        // Polls once a second and gives up after three checks. Example: no error and still loading
        // after 3 seconds leaves attempt at 3, the test below fails and nothing is parsed.
        while(text_file.error == null && !text_file.isDone && attempt < 3){
            yield return new WaitForSeconds(1.0f);
            attempt ++;
        }
        
        if(text_file.isDone && text_file.error == null){
            
            string[] values     = text_file.text.Split(new char[] {'\n'});
            int count           = 0;
            // Starts at 1, so the first line of the file is never read as an entry.
            for(int i = 1; i < values.Length; i++){
                if(values[i].Contains(";")){
                    string[] text   = values[i].Split(new char[] {';'});
                    // A line is used only if it splits into exactly four fields; text[2] must be
                    // an integer, or int.Parse throws and ends this coroutine before any slot is
                    // shown.
                    if(text.Length == 4){
                        bool isNew   = false;
                        // The fourth field marks the game as new when it is "1" or "true";
                        // anything else counts as false.
                        if(text[3] == "1" || text[3] == "true") isNew = true;
                        moreGames[count].setValues(text[0], text[1], int.Parse(text[2]), isNew);
                        // The icon download runs on its own coroutine, so the slot code below has
                        // to wait for icon to be set.
                        StartCoroutine(moreGames[count].downloadTexture(text[1]));
                        count ++;
                    }
                    // Stops after the third stored entry, since there are only three slots.
                    // Example: count reaches 3 after the third good line and the loop breaks.
                    if(count > 2) break;
                }
            }
            
        }
        
        // Dispose runs after a failed or timed-out download as well, so the request is released
        // whatever the outcome.
        text_file.Dispose();
        
        // A slot is shown only if its entry has a name and its os value is 2 or 3. Slots are
        // handled one after another, so slot 2 cannot appear before slot 1's icon has loaded.
        if(moreGames[0].name != null && (moreGames[0].os == 2 || moreGames[0].os == 3)){
            // Checks once a second until downloadTexture has set the icon; if the window is
            // deactivated first, this coroutine stops with it.
            while(moreGames[0].icon == null){
                yield return new WaitForSeconds(1.0f);
            }
            
            game1_icon.texture  = moreGames[0].icon;
            game1_name.text     = moreGames[0].name;
            game1_icon.enabled  = true;
            game1_name.enabled  = true;
            game1_isNew.gameObject.SetActive(moreGames[0].isNew);
        }
     
        if(moreGames[1].name != null && (moreGames[1].os == 2 || moreGames[1].os == 3)){
            while(moreGames[1].icon == null){
                yield return new WaitForSeconds(1.0f);
            }
            
            game2_icon.texture  = moreGames[1].icon;
            game2_name.text     = moreGames[1].name;
            game2_icon.enabled  = true;
            game2_name.enabled  = true;      
            game2_isNew.gameObject.SetActive(moreGames[1].isNew);
        }
        
        if(moreGames[2].name != null && (moreGames[2].os == 2 || moreGames[2].os == 3)){
            while(moreGames[2].icon == null){
                yield return new WaitForSeconds(1.0f);
            }
            
            game3_icon.texture  = moreGames[2].icon;
            game3_name.text     = moreGames[2].name;
            game3_icon.enabled  = true;
            game3_name.enabled  = true;
            game3_isNew.gameObject.SetActive(moreGames[2].isNew);        
        }

    }

#endregion

#region another functions

    /// <summary>
    /// Started after a purchase or restore request; once a second it checks whether ADS_AVAILABLE
    /// has left 1, then shows the bought state and ends. It stops when the window is deactivated,
    /// and OnEnable rereads ADS_AVAILABLE on the next opening anyway.
    /// </summary>
    IEnumerator checkIfAdsWereRemoved (){
        while(true){
            if(gameManager.ADS_AVAILABLE == 1){
                yield return new WaitForSeconds(1.0f);
            }else{
                removeAds_checked.enabled           = true;
                removeAds_price.enabled             = false;
                removeAds_offPanel.gameObject.SetActive(false);
                removeAds_touch.gameObject.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Runs one action per item code, each with a click sound, a button animation and a half-second
    /// pause before it acts, all while _buttonPressed is held.
    /// </summary>
    IEnumerator option (int item){
        
        if(!_buttonPressed){
            
            _buttonPressed = true;
            
            if(item == 1){

                // Acts only while ads are still available, so a press after the purchase does
                // nothing but release the gate.
                if(gameManager.ADS_AVAILABLE == 1){
                    gameManager.effectManager.playAudio(0);
                    removeAds_touch.GetComponent<Animation>().Play ();
                    yield return new WaitForSeconds(0.5f);

                    // Buys the discounted product when it is enabled, matching the offer OnEnable
                    // put on screen.
                    string _id = gameManager.products[0].id;
                    if(gameManager.products[1].enabled){
                        _id = gameManager.products[1].id;
                    }
                    gameManager.plugin_InAppPurchase.purchaseItem(_id);

                    StartCoroutine(checkIfAdsWereRemoved());
                }
                
            }else if(item == 100){

                gameManager.effectManager.playAudio(0);
                button_restore.GetComponent<Animation>().Play ();
                yield return new WaitForSeconds(0.5f);

                // With ads already removed there is nothing to restore, so the user gets an alert
                // built from languageStrings 24 and 64 instead.
                if(gameManager.ADS_AVAILABLE == 1){
                    Debug.Log ("SETTINGS::RestorePurchases()");
                    gameManager.plugin_InAppPurchase.restorePurchases();
                    StartCoroutine(checkIfAdsWereRemoved());
                }else{
                    StartCoroutine(gameManager.msgBox.Alert(GameManager.languageStrings[24], GameManager.languageStrings[64], string.Empty));
                }

            }else if(item == 2){
                
                gameManager.effectManager.playAudio(0);
                link_lp.GetComponent<Animation>().Play ("button_click");
                yield return new WaitForSeconds(0.5f);
                Application.OpenURL(GameManager.REDIRECT_SERVER_PATH + "home.html");
                
            }else if(item == 3){
                
                gameManager.effectManager.playAudio(0);
                link_fb.GetComponent<Animation>().Play ("button_click");
                yield return new WaitForSeconds(0.5f);
                Application.OpenURL(GameManager.REDIRECT_SERVER_PATH + "facebook.html");
                
            }else if(item == 4){

                gameManager.effectManager.playAudio(0);
                link_tw.GetComponent<Animation>().Play ("button_click");
                yield return new WaitForSeconds(0.5f);

                // Logs in first if needed, then waits one second and checks again; if login takes
                // longer than that, nothing more happens on this press.
                if(!gameManager.plugin_Twitter.isAuthenticated()){
                    gameManager.plugin_Twitter.Login();
                }
                yield return new WaitForSeconds(1.0f);
                if(gameManager.plugin_Twitter.isAuthenticated()){
                    // With a high score above 0 the user is asked to confirm and the score is
                    // composed only when getOption returns 1; with no score an alert is shown
                    // instead.
                    if(GameManager.gameHighScore > 0){
        
                        // Waiting on the dialog's coroutine keeps _buttonPressed set until the
                        // user answers.
                        yield return StartCoroutine(gameManager.msgBox.Confirm(GameManager.languageStrings[69], GameManager.languageStrings[77], GameManager.languageStrings[2], GameManager.languageStrings[3]));
                        if(gameManager.msgBox.getOption() == 1){
                            gameManager.plugin_Twitter.ComposeHighScore();
                        }
        
                    }else{
                        yield return StartCoroutine(gameManager.msgBox.Alert(GameManager.languageStrings[69], GameManager.languageStrings[78], string.Empty));
                    }
                }
                
            }else if(item == 5){
                
                gameManager.effectManager.playAudio(0);
                link_yt.GetComponent<Animation>().Play ("button_click");
                yield return new WaitForSeconds(0.5f);
                Application.OpenURL(GameManager.REDIRECT_SERVER_PATH + "youtube.html");
                
            }else if(item == 6){

                gameManager.effectManager.playAudio(0);
                button_leaderboards.GetComponent<Animation>().Play ("button_click");
                yield return new WaitForSeconds(0.5f);
                gameManager.plugin_GPGS.showLeaderboard("YOUR_LEADERBOARD_ID");
                
            }else if(item == 66){
                
                gameManager.effectManager.playAudio(0);
                button_achievements.GetComponent<Animation>().Play ("button_click");
                yield return new WaitForSeconds(0.5f);
                gameManager.plugin_GPGS.showAchievements();
                
            }else if(item == 7){

                gameManager.effectManager.playAudio(0);
                button_audio.GetComponent<Animation>().Play ("button_click");
                // Toggles between 0 and 1: any nonzero volume becomes 0 and the check mark
                // appears, 0 becomes 1 and the mark is hidden.
                if(gameManager.VOLUME == 0){
                    gameManager.VOLUME = 1;
                    button_audio_check.enabled         = false;
                }else{
                    gameManager.VOLUME = 0;
                    button_audio_check.enabled         = true;
                }
                yield return new WaitForSeconds(0.5f);
                
            }else if(item == 8){
                
                gameManager.effectManager.playAudio(0);
                game1_icon.GetComponent<Animation>().Play ("button_click");
                yield return new WaitForSeconds(0.5f);
                // Opens whatever link the first stored entry returns; Update only reaches this
                // when that slot's icon is enabled.
                Application.OpenURL(moreGames[0].getLink());
                
            }else if(item == 9){
                
                gameManager.effectManager.playAudio(0);
                game2_icon.GetComponent<Animation>().Play ("button_click");
                yield return new WaitForSeconds(0.5f);
                Application.OpenURL(moreGames[1].getLink());
                
            }else if(item == 10){
                
                gameManager.effectManager.playAudio(0);
                game3_icon.GetComponent<Animation>().Play ("button_click");
                yield return new WaitForSeconds(0.5f);
                Application.OpenURL(moreGames[2].getLink());
                
            }else if(item == 11){
                
                gameManager.effectManager.playAudio(0);
                icon_moreGames.GetComponent<Animation>().Play ("button_click");
                yield return new WaitForSeconds(0.5f);
                Application.OpenURL(GameManager.REDIRECT_SERVER_PATH + "moregames.html");
                
            }

            // Short pause before releasing the gate, so a new press can only act after it.
            yield return new WaitForSeconds(0.1f);
            _buttonPressed = false;
        }

    }

#endregion

#region global functions

    /// <summary>
    /// Hides the home screen and activates this window; activation runs OnEnable, which refreshes
    /// the offer and audio state and starts loading the game list.
    /// </summary>
    public void Show(){
		
        gameManager.home.Hide();
		this.gameObject.SetActiveRecursively(true);
		this.GetComponent<Animation>().Play("window_show1");

	}

    /// <summary>
    /// Closes the window and returns to the home screen: saves first, plays the click and hide
    /// animations, then shows home and deactivates, which runs OnDisable and stops this window's
    /// running coroutines.
    /// </summary>
    public IEnumerator Hide(){

        if(!_buttonPressed){
            
            // Left set on purpose; OnEnable clears it on the next Show, so no option can start
            // during or after the closing animation.
            _buttonPressed = true;
            gameManager.SaveGame();	

            gameManager.effectManager.playAudio(0);
            button_close.GetComponent<Animation>().Play ("button_click");
            // The 0.3 second wait lets the click animation play before the window's hide animation
            // starts, and the 0.5 second wait lets that finish before home is shown.
            yield return new WaitForSeconds(0.3f);
            
            this.GetComponent<Animation>().Play("window_hide1");
            yield return new WaitForSeconds(0.5f);
            gameManager.home.Show();
            
            this.gameObject.SetActiveRecursively(false);

        }		

	}

#endregion

}
