/*
 * Runs a cross-promotion screen for an Android game. Start reads an ads flag and checks
 * connectivity, then either lowers the home buttons or fetches comma-separated game lists from a
 * web host, dropping the current game and any installed packages. Update works through those rows
 * one per frame, loading each icon from a local cache folder or downloading it, and handles a
 * full-screen banner image the same way. A shared singleton holds the fetched rows, the
 * removed-game positions and the banner index, so later scene loads can reuse them. Pressing the
 * button spawns floating icon bubbles, and closing restores whichever ad was showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class moreGamesClass : MonoBehaviour {

    public enum scrnOrnt { Portrait, Landscape}

    /// <summary>
    /// Parent for the spawned bubble UI elements; showMoreGames activates it and closeWindow
    /// deactivates it.
    /// </summary>
    public RectTransform rootUI;
    public GameObject uiToInstantiate;
    public GameObject worldPosObject;
    public GameObject closeButtonPanelObject;
    public Button moreGamesButton;
    /// <summary>
    /// Each of these is shifted down by 180 anchored units when no promotion will load: ads
    /// disabled, no connection, or a Java error during the connectivity check.
    /// </summary>
    public RectTransform[] homeScreenButtons;
    /// <summary>
    /// Picks the banner file suffix, "p" or "l", and the banner texture size: 1120x1500 for
    /// portrait and 1500x1120 for landscape.
    /// </summary>
    public scrnOrnt setBannerOrientation;
    /// <summary>
    /// When true, the full-screen banner and native ads are used; when false, only the standard
    /// banner is shown.
    /// </summary>
    public bool canShowBanner;

    /// <summary>
    /// Positions in moreGamesData order whose bubbles are not spawned; at five entries no list is
    /// fetched, the button is disabled and the screen closes.
    /// </summary>
    [HideInInspector]
    public List<int> gamesRemoved;
    /// <summary>
    /// True only for the 0.1 s between closeMoreGames and closeWindow.
    /// </summary>
    [HideInInspector]
    public bool closingMoreGames;
    /// <summary>
    /// Gate that lets Update process one banner row; it is set by Start, by fetchBigGameData and
    /// after each banner download or timeout.
    /// </summary>
    [HideInInspector]
    public bool canFetchBigImage;

    string gameID;
    /// <summary>
    /// Mirrors whether the button is interactable; showMoreGames does nothing while this is false.
    /// </summary>
    bool enableMoreGames;
    /// <summary>
    /// Rows of the current icon list, each holding the comma-split fields of one line: [0] is an id
    /// compared with gameID and used in file names, [1] a quoted package name, [3] a quoted value
    /// also used in file names.
    /// </summary>
    List<string []> fileDataList;
    /// <summary>
    /// iterationIndex is the next row Update examines. imagesDownloaded counts icons added to
    /// moreGamesData, capped at five, and showMoreGames later reuses it as the count of spawned
    /// bubbles.
    /// </summary>
    int iterationIndex, imagesDownloaded;
    /// <summary>
    /// One-shot gate: Update handles at most one icon row per frame and then waits until a
    /// coroutine, a timeout or its own cached-file branch sets this again.
    /// </summary>
    bool canFetchImage;
    /// <summary>
    /// True while the full-screen banner panel is the ad on display, so hideAllAds and closeWindow
    /// know to toggle it.
    /// </summary>
    bool showingBigGameBanner;
    /// <summary>
    /// Thickness, in world units, of each edge collider.
    /// </summary>
    float widthOfCollider = 1.0f;
    float z_axis = 0.0f;
    /// <summary>
    /// Half the visible width and height in world units, filled by insEdgeColliders.
    /// </summary>
    Vector2 screenSize;
    /// <summary>
    /// World spawn point for bubbles, set in Start to a point 0.3 viewport widths left of the
    /// screen.
    /// </summary>
    Vector3 insPos;

    string directoryForImages;
    string websiteDomain;

    /// <summary>
    /// Each dictionary holds a single entry mapping a store page URL to its icon texture, in the
    /// order the icons were loaded.
    /// </summary>
    List<Dictionary<string, Texture2D>> moreGamesData;
    //Handle Singleton -->
    removedMoreGames_Singleton rMGS;

    //more Games' icon object
    GameObject moreGameIconObject;
    //Access to xml methods
    handleXML hXML;

    //INTER BANNER RELATED
    public GameObject bannerPanel;
    public Image bannerImage;

    /// <summary>
    /// Sets up the cache folder, the removed list, the edge colliders and the button. It then
    /// decides, from the ads flag and the network state, whether to reuse cached rows, fetch new
    /// ones or just lower the home UI.
    /// </summary>
    void Start () {
        // Start needs objects tagged GameController and singletonObj carrying these components;
        // FindGameObjectWithTag returns null otherwise, and the GetComponent call would then
        // throw.
        hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
        //Create directory to store image (If needed)-->        
        AndroidJavaClass paths = new AndroidJavaClass("com.newb.fetchpathlib.FetchPath");
        // The Java helper's returnPath supplies the base folder; icons and banners are cached in a
        // subfolder of it.
        string localPath = paths.CallStatic<string>("returnPath");
        directoryForImages = localPath + "/sybetia";
        if (!Directory.Exists(directoryForImages))
        {
            Directory.CreateDirectory(directoryForImages);
        }

        //Initialize games removed
        gamesRemoved = new List<int>();

        //Reference to more games' icon
        moreGameIconObject = GameObject.FindGameObjectWithTag("gbIcon");
        if (moreGameIconObject != null) { moreGameIconObject.SetActive(false); }

        //Catch singleton script
        rMGS = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<removedMoreGames_Singleton>();
        //Copy games removed from singletonobject
        if (rMGS.gameRemoved.Count > 0) { gamesRemoved.AddRange(rMGS.gameRemoved); }

        //Fetch image from server-->
        websiteDomain = "http://www.promo-host.example/";

        moreGamesData = new List<Dictionary<string, Texture2D>>();

        //Instantiate Edge colliders
        insEdgeColliders();

        fileDataList = new List<string[]>();
        insPos = new Vector3(0, 0, 0);
        //Set Position
        insPos = Camera.main.ViewportToWorldPoint(new Vector3(-0.3f, 0, 0));

        //Create more games listenmer
        moreGamesButton.onClick.RemoveAllListeners();
        // Clearing the listeners first leaves showMoreGames as the only click handler on the
        // button.
        moreGamesButton.onClick.AddListener(showMoreGames);

        //Read Ads Status 1- Disabled 0 - Enabled (Do not download anything if ads are disabled, simply bring the UI down by 180)
        if (hXML.fetchData("disableads").Equals("0"))
        {
            //Check for data connectivity
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaClass cm_class = new AndroidJavaClass("android.content.Context"))
                    {
                        string CONNECTIVITY_SERVICE = cm_class.GetStatic<string>("CONNECTIVITY_SERVICE");
                        using (AndroidJavaObject cm_object = currentActivity.Call<AndroidJavaObject>("getSystemService", CONNECTIVITY_SERVICE))
                        {
                            //See If internet is reachable
                            try
                            {
                                // getActiveNetworkInfo returns null when there is no network. Any
                                // Java exception in this block lands in the catch, which lowers
                                // the UI just as the offline case does.
                                using (AndroidJavaObject ni_object = cm_object.Call<AndroidJavaObject>("getActiveNetworkInfo"))
                                {
                                    // When connected but the singleton has no gameID, nothing is
                                    // fetched and the home UI stays where it is.
                                    if (ni_object != null && ni_object.Call<bool>("isConnected") == true)
                                    {
                                        //Confirm if gameID exists-->
                                        if (!String.IsNullOrEmpty(rMGS.gameID))
                                        {
                                            //Assign gameID
                                            gameID = rMGS.gameID;

                                            //Reuse the more games' data if it already exists and fewer than 5 games were removed
                                            if (rMGS.moreGamesData != null && rMGS.moreGamesData.Count > 0 && gamesRemoved.Count < 5)
                                            {
                                                //Instantiate the images directly
                                                fileDataList.Clear();
                                                // Rows copied from the singleton skip the list
                                                // download; setting canFetchImage starts the
                                                // per-frame loop in Update from row 0.
                                                fileDataList.AddRange(rMGS.moreGamesData);
                                                iterationIndex = 0;
                                                canFetchImage = true;
                                            }
                                            else
                                            {
                                                //Start fetching
                                                startFetching();
                                            }
                                    
                                            //Turn off the BANNER TOO!!!
                                            if (canShowBanner)
                                            {
                                                // With the standard banner hidden, a banner row
                                                // still in range is loaded by Update. Otherwise the
                                                // native ad fills the slot, either while the banner
                                                // list is fetched or after the list is used up.
                                                rMGS.hideBanner();

                                                //Fetch big game data 
                                                if (rMGS.bigGameData != null && rMGS.bigGameData.Count > 0)
                                                {
                                                    if (rMGS.bigGameIndex < rMGS.bigGameData.Count)
                                                    {
                                                        canFetchBigImage = true;
                                                    }
                                                    else
                                                    {
                                                        rMGS.showNative();
                                                    }
                                                }
                                                else
                                                {
                                                    // The list arrives asynchronously: fetchBigGameData
                                                    // sets canFetchBigImage when it finishes, and the
                                                    // native ad shows in the meantime.
                                                    StartCoroutine(fetchBigGameData());
                                                    rMGS.showNative();
                                                }
                                            }
                                            else { rMGS.showBanner(); }
                                        }
                                    }
                                    else
                                    {
                                        //Bring ui down-->
                                        lowerHomeScreenUI();
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                //Bring UI down
                                lowerHomeScreenUI();
                            }
                        }
                    }
                }
            }
        }
        else { lowerHomeScreenUI(); }
    }

    //Lower the home screen UI
    void lowerHomeScreenUI()
    {
        // Each button moves 180 units down in anchored space, so a y of 250 becomes 70; a second
        // call would lower it again, to -110.
        if (homeScreenButtons.Length > 0)
        {
            foreach (var homeUI in homeScreenButtons)
            {
                Vector2 pos = homeUI.anchoredPosition;
                pos.y -= 180;
                homeUI.anchoredPosition = pos;
            }
        }
    }

    //StartFetching(if games remaining exists)
    void startFetching()
    {
        // Five removed games is the stop point; at that count no new list is fetched.
        if (gamesRemoved.Count < 5)
        {
            StartCoroutine(fetchMoreGamesData());
        }
    }

    public void closeMoreGames()
    {
        closingMoreGames = true;
        // Closing runs after 0.1 s through Invoke, so closingMoreGames stays true for that
        // interval before closeWindow clears it.
        Invoke("closeWindow", 0.1f);
    }

    //Close
    void closeWindow()
    {
        //Hide bubbles close button as well
        closeButtonPanelObject.SetActive(false);
        // Restores the ad that hideAllAds removed: the full-screen banner if it was showing,
        // otherwise the native ad, or the standard banner when canShowBanner is false.
        rootUI.gameObject.SetActive(false);
        rMGS.moreGameShowing = false;
        if (canShowBanner)
        {
            //Show whatever is there...
            if (showingBigGameBanner)
            {
                bannerPanel.SetActive(true);
            }
            else { rMGS.showNative(); }
        }
        else { rMGS.showBanner(); }

        closingMoreGames = false;
    }

    /// <summary>
    /// Runs three independent steps each frame: at most one icon row, the button state, and at most
    /// one banner row.
    /// </summary>
    void Update () {

        if (canFetchImage)
        {
            // Clearing the gate first means that once a download starts, the loop stays paused
            // until fetchImages or suspendImageDownload sets the gate again. When iterationIndex
            // reaches the end of the list, the gate simply stays closed.
            canFetchImage = false;
            //If in list
            if (iterationIndex < fileDataList.Count)
            {
                //If not same as currently playing game id and the icon file belongs in the images folder
                if (!String.Equals(fileDataList[iterationIndex][0], gameID, StringComparison.OrdinalIgnoreCase)
                    && isCacheFilePath(directoryForImages + "/i_" + fileDataList[iterationIndex][0] + "_" + fileDataList[iterationIndex][3].Trim(new char[] { '"' }) + ".png"))
                {
                    //If file does not already exist-->
                    if (!File.Exists(directoryForImages + "/i_" + fileDataList[iterationIndex][0] + "_" + fileDataList[iterationIndex][3].Trim(new char[] { '"' }) + ".png"))
                    {                        
                        //Go Fetch the image
                        StartCoroutine("fetchImages", iterationIndex);
                        //If Max wait time to receive an image has expired
                        if (!IsInvoking("suspendImageDownload"))
                        {
                            // The coroutine is started by name so that suspendImageDownload can
                            // stop it by name; if 3 s pass with no result, the row is abandoned.
                            Invoke("suspendImageDownload", 3);
                        }
                        // The index advances now, so whichever of fetchImages or the timeout
                        // reopens the gate, Update continues with the next row.
                        iterationIndex++;
                    }
                    else
                    {
                        //Read the local file-->
                        if (imagesDownloaded < 5)
                        {
                            // Cached icons count toward the same five-icon cap as downloads; once
                            // five are loaded, the gate stays closed and the loop ends.
                            Byte[] imageBytes = File.ReadAllBytes(directoryForImages + "/i_" + fileDataList[iterationIndex][0] + "_" + fileDataList[iterationIndex][3].Trim(new char[] { '"' }) + ".png");
                            Texture2D tex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
                            // LoadImage replaces the 128x128 placeholder with the file's actual
                            // size.
                            tex.LoadImage(imageBytes);
                            //Add it to the dictionary-->
                            Dictionary<string, Texture2D> tempDict = new Dictionary<string, Texture2D>();
                            // The key is a store page URL built from the package field with its
                            // quotes trimmed.
                            tempDict.Add("http://play.google.com/store/apps/details?id=" + fileDataList[iterationIndex][1].Trim(new char[] { '"' }), tex);
                            moreGamesData.Add(tempDict);
                            imagesDownloaded++;
                            iterationIndex++;
                            canFetchImage = true;
                        }
                    }
                }
                else
                {
                    iterationIndex++;
                    canFetchImage = true;
                }
            }
        }

        //Handle state of 'moreGameButton' (If 5 games remain!!!Then exam before the last game) and only if game is not currently opened from moreGames
        if (imagesDownloaded == 4 && gamesRemoved.Count != 5 && !enableMoreGames)
        {
            // Enables the button on the first frame imagesDownloaded reads exactly 4 here,
            // provided the removed list is not at five; enableMoreGames keeps this from repeating.
            moreGamesButton.interactable = true;
            enableMoreGames = true;
        }
        //Last game lauched!!!
        if (gamesRemoved.Count == 5 && enableMoreGames)
        {
            // Reaching five removed games while the button is enabled disables it and closes the
            // screen, once.
            enableMoreGames = false;
            moreGamesButton.interactable = false;
            closeMoreGames();
        }

        if (canFetchBigImage)
        {
            canFetchBigImage = false;
            if (rMGS.bigGameIndex < rMGS.bigGameData.Count)
            {
                //If not same as currently playing game id
                string bO = (setBannerOrientation == scrnOrnt.Portrait ? "p" : "l");
                // Uses the same skip rule as the icons, with the orientation letter added to the
                // cached file name.
                if (!String.Equals(rMGS.bigGameData[rMGS.bigGameIndex][0], gameID, StringComparison.OrdinalIgnoreCase)
                    && isCacheFilePath(directoryForImages + "/f_" + rMGS.bigGameData[rMGS.bigGameIndex][0] + "_" + bO + "_" + rMGS.bigGameData[rMGS.bigGameIndex][3].Trim(new char[] { '"' }) + ".jpg"))
                {
                    //If file does not already exist-->
                    if (!File.Exists(directoryForImages + "/f_" + rMGS.bigGameData[rMGS.bigGameIndex][0] + "_" + bO + "_" + rMGS.bigGameData[rMGS.bigGameIndex][3].Trim(new char[] { '"' }) + ".jpg"))
                    {
                        //Go fetch the image
                        StartCoroutine("fetchBigGameImage", rMGS.bigGameIndex);
                        if (!IsInvoking("suspendBigImageDownload"))
                        {
                            // Download path: the native ad shows while fetchBigGameImage runs. On
                            // success it caches the file and reopens the gate, so the next pass
                            // takes the cached branch below and displays the image.
                            Invoke("suspendBigImageDownload", 5f);
                        }
                        //Show banner!!!
                        rMGS.showNative();
                    }
                    else
                    {
                        //Read the local file
                        Byte[] imageBytes;
                        Texture2D tempTexture;
                        if (setBannerOrientation == scrnOrnt.Portrait)
                        {
                            // Texture size and sprite rect follow the orientation; the rect must
                            // fit inside the loaded image's dimensions.
                            tempTexture = new Texture2D(1120, 1500, TextureFormat.RGB24, false);
                            imageBytes = File.ReadAllBytes(directoryForImages + "/f_" + rMGS.bigGameData[rMGS.bigGameIndex][0] + "_" + bO + "_" + rMGS.bigGameData[rMGS.bigGameIndex][3].Trim(new char[] { '"' }) + ".jpg");
                            tempTexture.LoadImage(imageBytes);
                            bannerImage.sprite = Sprite.Create(tempTexture,
                                        new Rect(0, 0, 1120, 1500),
                                        new Vector2(0.5f, 0.5f), 100);
                        }
                        else
                        {
                            imageBytes = File.ReadAllBytes(directoryForImages + "/f_" + rMGS.bigGameData[rMGS.bigGameIndex][0] + "_" + bO + "_" + rMGS.bigGameData[rMGS.bigGameIndex][3].Trim(new char[] { '"' }) + ".jpg");
                            tempTexture = new Texture2D(1500, 1120, TextureFormat.RGB24, false);
                            tempTexture.LoadImage(imageBytes);
                            bannerImage.sprite = Sprite.Create(tempTexture,
                                        new Rect(0, 0, 1500, 1120),
                                        new Vector2(0.5f, 0.5f), 100);
                        }

                        //Show new banner
                        if (!rMGS.moreGameShowing)
                        {
                            // The banner takes over only when the more-games screen is closed. If
                            // that screen is open, the sprite is set but showingBigGameBanner
                            // stays false, so closing the screen shows the native ad instead.
                            // bigGameIndex is not advanced after display, so the gate stays closed
                            // on this row.
                            rMGS.hideBanner();
                            rMGS.hideNative();
                            showingBigGameBanner = true;
                            bannerPanel.SetActive(true);
                        }
                    }
                }
                else {
                    // A skipped row advances the shared index and reopens the gate, so the next
                    // row is tried on the next frame.
                    rMGS.bigGameIndex++;
                    canFetchBigImage = true;
                }
            }
            else
            {
                // Every banner row is used up, so the native ad is the fallback.
                showingBigGameBanner = false;
                rMGS.showNative();
            }
        }
    }

    /// <summary>
    /// Downloads the icon list and keeps rows for other games whose package is not installed. It
    /// stores them in the singleton for reuse on later loads, then restarts the icon loop from row
    /// 0.
    /// </summary>
    IEnumerator fetchMoreGamesData()
    {
        WWW textFileLink = new WWW(websiteDomain + "linksGBMore.txt");
        yield return textFileLink;
        if (String.IsNullOrEmpty(textFileLink.error) && textFileLink.isDone)
        {
            // Lines are split on newlines and fields on commas, with empty entries dropped: a line
            // a1,"com.x.y",z,"3" gives four fields, and field 1 trimmed of quotes is com.x.y.
            string[] splitLine = textFileLink.text.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            fileDataList.Clear();

            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
                    {
                        foreach (string iterateEleme in splitLine)
                        {
                            string[] splitElem = new string[4];
                            splitElem = iterateEleme.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            //NOT SAVE CURRENTLY PLAYING GAME OR GAMES ALREADY INSTALLED
                            if (!String.Equals(splitElem[0], gameID, StringComparison.OrdinalIgnoreCase) && !packageFound(splitElem[1].Trim(new char[] { '"' }), pm))
                            {
                                //Add string Array to List.
                                fileDataList.Add(splitElem);
                            }
                        }
                    }
                }
            }//Data Fetched and Stored in fileDataList

            // The singleton keeps these rows, so the next Start can take the reuse branch instead
            // of downloading again.
            rMGS.moreGamesData.AddRange(fileDataList);

            //Start downloading images
            iterationIndex = imagesDownloaded = 0;
            canFetchImage = true;
        }
        // If the request failed, nothing else changes: the icon loop is not started and the button
        // stays as it was.
        textFileLink.Dispose();
    }

    /// <summary>
    /// Downloads the icon for one row. Each outcome either reopens the gate directly or hands off
    /// to suspendImageDownload, which reopens it.
    /// </summary>
    IEnumerator fetchImages(int index)
    {
        Texture2D downloadedImage = new Texture2D(128, 128, TextureFormat.ARGB32, false);
        WWW linkToImage = new WWW(websiteDomain + "css/images/more/i_" + fileDataList[index][0] + "_" + fileDataList[index][3].Trim(new char[] { '"' }) + ".png");
        yield return linkToImage;

        if (!String.IsNullOrEmpty(linkToImage.error)) {
            if (IsInvoking("suspendImageDownload"))
            {
                CancelInvoke("suspendImageDownload");
            }
            // The pending timeout is cancelled before suspendImageDownload is called directly, so
            // the suspend does not run a second time for this row.
            suspendImageDownload();
        }
        else if (linkToImage.isDone)
        {
            // LoadImageIntoTexture resizes the 128x128 placeholder to the downloaded image.
            linkToImage.LoadImageIntoTexture(downloadedImage);
            if (IsInvoking("suspendImageDownload"))
            {
                CancelInvoke("suspendImageDownload");
            }
            if (imagesDownloaded < 5)
            {
                //Add it to the dictionary-->
                Dictionary<string, Texture2D> tempDict = new Dictionary<string, Texture2D>();
                tempDict.Add("http://play.google.com/store/apps/details?id=" + fileDataList[index][1].Trim(new char[] { '"' }), downloadedImage);
                moreGamesData.Add(tempDict);
                imagesDownloaded++;
            }
            //CREATE CACHE
            if (isCacheFilePath(directoryForImages + "/i_" + fileDataList[index][0] + "_" + fileDataList[index][3].Trim(new char[] { '"' }) + ".png")
                && !File.Exists(directoryForImages + "/i_" + fileDataList[index][0] + "_" + fileDataList[index][3].Trim(new char[] { '"' }) + ".png"))
            {
                //Cache for future
                byte[] imageBytes = downloadedImage.EncodeToPNG();
                // Saved as PNG under the same name Update checks, so the next load of this row
                // reads the file instead of downloading it.
                File.WriteAllBytes(directoryForImages + "/i_" + fileDataList[index][0] + "_" + fileDataList[index][3].Trim(new char[] { '"' }) + ".png", imageBytes);
            }
            canFetchImage = true;
        }
        else
        {
            if (IsInvoking("suspendImageDownload"))
            {
                CancelInvoke("suspendImageDownload");
            }
            suspendImageDownload();
        }
        linkToImage.Dispose();
    }

    //Call when Image(s) are taking more time than expected
    void suspendImageDownload()
    {
        //Stop the coroutine
        StopCoroutine("fetchImages");
        // Reopening the gate moves on to the next row, because Update already advanced
        // iterationIndex.
        canFetchImage = true;
    }

    void suspendBigImageDownload()
    {
        //Stop this coroutine
        StopCoroutine("fetchBigGameImage");
        // Unlike the icon timeout, this one advances the banner index itself, so a failed or slow
        // banner is skipped and the next row is tried.
        rMGS.bigGameIndex++;
        canFetchBigImage = true;
    }

    //Edge colliders Top,Bottom,Left,Right
    void insEdgeColliders()
    {
        // Builds four 2D box colliders, each just outside one edge of the camera view, to serve as
        // walls that bubbles bounce against.
        Dictionary<string, Transform> colliderTransforms = new Dictionary<string, Transform>();
        colliderTransforms.Add("Top", new GameObject().transform);
        colliderTransforms.Add("Bottom", new GameObject().transform);
        colliderTransforms.Add("Right", new GameObject().transform);
        colliderTransforms.Add("Left", new GameObject().transform);

        // Get main cameras current position
        Vector3 camPos = Camera.main.transform.position;
        // Calculate the screen size
        screenSize.x = Vector2.Distance(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)), Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0))) * 0.5f;
        // screenSize holds half extents: a view 10 world units wide gives screenSize.x = 5.
        screenSize.y = Vector2.Distance(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)), Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height))) * 0.5f;

        foreach (var item in colliderTransforms)
        {
            //Add box colliders
            item.Value.gameObject.AddComponent<BoxCollider2D>();
            item.Value.name = item.Key + "Collider";
            item.Value.parent = transform;
            if (item.Key == "Left" || item.Key == "Right")
            {
                // The BoxCollider2D default size of 1x1 is scaled here: the side colliders are
                // widthOfCollider thick and span the full height, while the top and bottom span
                // the full width.
                item.Value.localScale = new Vector3(widthOfCollider, screenSize.y * 2, widthOfCollider);
            }
            else
            {
                item.Value.localScale = new Vector3(screenSize.x * 2, widthOfCollider, widthOfCollider);
            }
        }
        //Position them Correctly
        colliderTransforms["Right"].position = new Vector3(camPos.x + screenSize.x + colliderTransforms["Right"].localScale.x * 0.5f, camPos.y, z_axis);
        // Each collider is offset by half its thickness so its inner face lies on the screen edge:
        // with camera x 0, screenSize.x 5 and thickness 1, the right collider centres at 5.5 and
        // spans 5 to 6.
        colliderTransforms["Left"].position = new Vector3(camPos.x - (screenSize.x + colliderTransforms["Left"].localScale.x * 0.5f), camPos.y, z_axis);
        colliderTransforms["Top"].position = new Vector3(camPos.x, camPos.y + screenSize.y + colliderTransforms["Top"].localScale.y * 0.5f, z_axis);
        colliderTransforms["Bottom"].position = new Vector3(camPos.x, camPos.y - (screenSize.y + colliderTransforms["Bottom"].localScale.y * 0.5f), z_axis);

    }

    //On More Games Button Click
    void showMoreGames()
    {
        // Does nothing until Update has enabled the button.
        if (enableMoreGames)
        {
            rMGS.moreGameShowing = true;
            hideAllAds();
            rootUI.gameObject.SetActive(true);
            // imagesDownloaded is reused here as the count of spawned bubbles, which also staggers
            // their start times.
            imagesDownloaded = 0;
            int counter = 0;
            foreach (var item in moreGamesData)
            {
                foreach (var key in item)
                {
                    // counter is the entry's position in moreGamesData and travels with the bubble
                    // as instantiatedOnIndex; positions listed in gamesRemoved are not spawned.
                    // With gamesRemoved [1], entries 0, 2 and 3 spawn as bubbles 0, 1 and 2.
                    if (gamesRemoved.Count == 0 || !gamesRemoved.Contains(counter))
                    {
                        insBubbles(imagesDownloaded, key.Key, key.Value, counter);
                        imagesDownloaded++;
                    }
                    counter++;
                }
            }
            if (!IsInvoking("activateCloseBtn"))
            {
                // The close button appears 7 s after opening; the IsInvoking check stops repeated
                // clicks from stacking timers.
                Invoke("activateCloseBtn", 7);
            }
            //FLURRY AN_EVENT
            monoSingleton<flurryUnity>.Instance.logEvent("MoreGamesRequested");
        }
    }

    //Activate close button
    void activateCloseBtn()
    {
        //10% of screenwidth
        float screenOffset25 = Screen.width / 10.0f;
        //Activate panel
        closeButtonPanelObject.SetActive(true);

        RectTransform panelRect = closeButtonPanelObject.gameObject.GetComponent<RectTransform>();
        Vector3 camPivotPos = new Vector3(0.4f, 0.4f, 1f);
        // Negating the vector gives (-0.4, -0.4, -1). Its screen point, with y scaled by 1.275,
        // sets equal insets on opposite sides of the panel rect.
        Vector2 tempPos = Camera.main.WorldToScreenPoint(-camPivotPos);
        tempPos.y *= 1.275f;
        panelRect.offsetMax = -tempPos;
        panelRect.offsetMin = tempPos;

        //Position of instantiated gameObject(positive only)
        Vector2 instPos = new Vector2(Screen.width * 0.5f - screenOffset25, Screen.height * 0.5f - screenOffset25);
        //Modify the signs
        int someRandom = 0;
        // Range(0, 3) on ints returns 0, 1 or 2, so only three sign patterns occur: (+x, -y), (-x,
        // -y) and (-x, +y). The default case and the all-positive corner are not reached.
        someRandom = UnityEngine.Random.Range(0, 3);
        switch (someRandom)
        {
            case 0:
                instPos.y *= -1f;
                break;
            case 1:
                instPos.x *= -1f;
                instPos.y *= -1f;
                break;
            case 2:
                instPos.x *= -1f;
                break;
            default:
                break;
        }
        panelRect.anchoredPosition = instPos;
    }

    //Instantiate 'n' bubbles
    void insBubbles(int moveTimePrefix, string urlToGame, Texture2D imageDownloaded, int insIndex)
    {
        // Pairs a world-space mover spawned at insPos with a UI element under rootUI, linking them
        // through bubbleClick. The icon sprite takes a 127x127 rect from the texture's lower-left
        // corner, so the texture must be at least that size.
        GameObject tempGameObj = (GameObject)Instantiate(worldPosObject, insPos, Quaternion.identity);

        //Random Gameobject spawned
        GameObject tempGameObj1 = (GameObject)Instantiate(uiToInstantiate, new Vector3(0, 0, 0), Quaternion.identity);
        RectTransform rt = new RectTransform();
        rt = tempGameObj1.GetComponent<RectTransform>();
        // Passing false keeps the prefab's local layout instead of preserving its world position.
        rt.SetParent(rootUI, false);
        //Set Image
        bubbleClick bC = tempGameObj1.GetComponent<bubbleClick>();
        //Url To game
        bC.urlToLaunch = urlToGame;
        bC.worldPosTransform = tempGameObj.GetComponent<Transform>();
        //Assign script references
        bC.mWPO = tempGameObj.GetComponent<moveWorldPosObject>();
        bC.mGC = GetComponent<moreGamesClass>();
        bC.instantiatedOnIndex = insIndex;

        //Assign move time
        if (moveTimePrefix != 0)
        {
            // The first bubble keeps the prefab's secondsToMove; later ones wait 3 s per place, so
            // the third bubble (prefix 2) starts moving after 6 s.
            bC.mWPO.secondsToMove = moveTimePrefix * 3;
        }

        //Set image on UI element
        rt.GetChild(0).gameObject.GetComponent<Image>().sprite = Sprite.Create(imageDownloaded,
                    new Rect(0, 0, 127, 127),
                    new Vector2(0.5f, 0.5f), 100);
    }

    //Hide all Ads(Also Inter_banner)
    public void hideAllAds()
    {
        // The banner panel is hidden only when it is the active ad, and showingBigGameBanner stays
        // set so closeWindow can bring the panel back.
        rMGS.hideBanner();
        rMGS.hideNative();
        if (showingBigGameBanner)
        {
            bannerPanel.SetActive(false);
        }
    }
       
    /// <summary>
    /// Downloads the banner list with the same row filter, appends the rows to the singleton's
    /// bigGameData and opens the banner gate. On failure, the native ad shown by Start stays.
    /// </summary>
    IEnumerator fetchBigGameData()
    {
        //Fetch links
        WWW textFileLink = new WWW(websiteDomain + "linksGBNative.txt");
        yield return textFileLink;
        if (String.IsNullOrEmpty(textFileLink.error) && textFileLink.isDone)
        {
            // Splitting on the newline character gives the same lines as the string separator used
            // for the icon list.
            string[] splitLine = textFileLink.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
                    {
                        foreach (string iterateEleme in splitLine)
                        {
                            string[] splitElem = new string[4];
                            splitElem = iterateEleme.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            if (!String.Equals(splitElem[0], gameID, StringComparison.OrdinalIgnoreCase) && !packageFound(splitElem[1].Trim(new char[] { '"' }), pm))
                            {
                                rMGS.bigGameData.Add(splitElem);
                            }
                        }
                    }
                }
            }
            canFetchBigImage = true;
        }
        textFileLink.Dispose();
    }

    /// <summary>
    /// Downloads one banner into a texture sized for the orientation. On an error or an unfinished
    /// request it calls suspendBigImageDownload, which skips to the next row.
    /// </summary>
    IEnumerator fetchBigGameImage(int index)
    {
        Texture2D downloadedImage;
        string bO;
        if (setBannerOrientation == scrnOrnt.Landscape)
        {
            downloadedImage = new Texture2D(1500, 1120, TextureFormat.RGB24, false);
            bO = "l";
        }
        else
        {
            downloadedImage = new Texture2D(1120, 1500, TextureFormat.RGB24, false);
            bO = "p";
        }
        WWW linkToImage = new WWW(websiteDomain + "css/images/full/f_" + rMGS.bigGameData[index][0] + "_" + bO + "_" + rMGS.bigGameData[index][3].Trim(new char[] { '"' }) + ".jpg");
        yield return linkToImage;

        if (!String.IsNullOrEmpty(linkToImage.error))
        {
            if (IsInvoking("suspendBigImageDownload"))
            {
                CancelInvoke("suspendBigImageDownload");
            }
            suspendBigImageDownload();
        }
        else if (linkToImage.isDone)
        {
            linkToImage.LoadImageIntoTexture(downloadedImage);
            if (IsInvoking("suspendBigImageDownload"))
            {
                CancelInvoke("suspendBigImageDownload");
            }
            //CREATE CACHE
            if (isCacheFilePath(directoryForImages + "/f_" + rMGS.bigGameData[index][0] + "_" + bO + "_" + rMGS.bigGameData[index][3].Trim(new char[] { '"' }) + ".jpg")
                && !File.Exists(directoryForImages + "/f_" + rMGS.bigGameData[index][0] + "_" + bO + "_" + rMGS.bigGameData[index][3].Trim(new char[] {'"'}) + ".jpg"))
            {
                //Cache for future
                byte[] imageBytes = downloadedImage.EncodeToPNG();
                // The bytes are PNG-encoded under a .jpg name; Texture2D.LoadImage decodes either
                // format, so the cached branch in Update reads the file back.
                File.WriteAllBytes(directoryForImages + "/f_" + rMGS.bigGameData[index][0] + "_" + bO + "_" + rMGS.bigGameData[index][3].Trim(new char[] { '"' }) + ".jpg", imageBytes);
            }
            // The index is not advanced on success, so the next Update pass finds this row's
            // cached file and displays it.
            canFetchBigImage = true;
        }
        else
        {
            if (IsInvoking("suspendBigImageDownload"))
            {
                CancelInvoke("suspendBigImageDownload");
            }
            suspendBigImageDownload();
        }
        linkToImage.Dispose();
    }

    //Cached images are stored directly inside the images folder
    bool isCacheFilePath(string filePath)
    {
        try
        {
            // Returns true only when the file's parent folder, after full-path normalisation,
            // equals the cache folder exactly (ordinal). A first field containing a slash, such as
            // a/b, puts the file in a subfolder and fails. Paths that make GetFullPath throw
            // return false.
            string baseDir = Path.GetFullPath(directoryForImages).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return String.Equals(Path.GetDirectoryName(Path.GetFullPath(filePath)), baseDir, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    bool packageFound(string packageName, AndroidJavaObject javaObject)
    {
        try
        {
            // getApplicationInfo throws when the package is not installed, which surfaces here as
            // an exception and yields false; getting an object back means the package is
            // installed.
            var packageInfoObject = javaObject.Call<AndroidJavaObject>("getApplicationInfo", packageName, 0); //For API Level 18+
            packageInfoObject.Dispose();
        }
        catch (Exception e)
        {
            return false;
        }
        return true;
    }
}
