/*
 * Runs one play session of a planet-hopping game, as a scene singleton that wires the player, the
 * planet manager, achievements, the coin bank, scores and the camera together. Awake builds the
 * achievement manager and the bank, and Start depends on both to subscribe to unlocks and fill
 * three active goals. StartGame resets the player and the counters and creates a new
 * PlanetManager. Each Update then advances the planets, tracks distance and steers the camera
 * until IsDead fires Die exactly once. Die releases the player and the planets, then banks atoms,
 * stores records and reports the score.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class Game : MonoBehaviour {
    private static Game _instance;

    /// <summary>
    /// Finds the scene instance on first access and caches it, so later calls skip the scene
    /// search.
    /// </summary>
    public static Game instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<Game>();
            }

            return _instance;
        }
    }

    public const int ads = 0;
    
    Player player;
    PlanetManager planetManager;

    List<Achievement> _ActiveAchievements = new List<Achievement>(3);
    AchievementsManager _AchievementManager;
    
    public  bool paused { get; set; }

    public VisualSettings visuals;

    public const string LEADERBOARD_ID = "com.majortomgame.score";
    
    Planet currentPlanet;
    
    int AtomCount;
    
    int _metersTraveled;
    /// <summary>
    /// Only ever grows during a run, so a backward drift of the player never lowers the shown
    /// distance; StartGame writes the backing field directly to reset it to zero.
    /// </summary>
    public int metersTraveled {
        get {
            return _metersTraveled;
        }
        set {
            if (value > _metersTraveled) {
                _metersTraveled = value;
            }
        }
    }

    /// <summary>
    /// Guards Update so Die runs only once per death, even though IsDead stays true on every later
    /// frame.
    /// </summary>
    bool deathHandled;

    Vector3 StartPosition { get { return new Vector3(0, 3.5f, -0.001f); } }

    int _AtomMultiplier = 1;

    /// <summary>
    /// Converts the atom counter icon's screen position into world space, giving a world point that
    /// can serve as the target when animating collected atoms toward the counter.
    /// </summary>
    public Vector2 AtomsTweenTarget {
        get {
            return Camera.main.ScreenToWorldPoint(GameObject.Find( "Atoms_Counter_Img" ).transform.position);
        }
    }

    public bool _IsRunning { get; set; }

    public Bank _Bank { get; set; }

    /// <summary>
    /// Creates the achievement manager and the bank here because Start subscribes to the manager
    /// and Die deposits into the bank.
    /// </summary>
    public void Awake() {
        Social.localUser.Authenticate (success => {
            if (success) {
                Debug.Log("Authentication successful");
                string userInfo = "Username: " + Social.localUser.userName + 
                    "\nUser ID: " + Social.localUser.id + 
                        "\nIsUnderage: " + Social.localUser.underage;
                Debug.Log(userInfo);
            }
            else
            {
                Debug.Log("Authentication failed");
            }
        });
        _AchievementManager = new AchievementsManager();
        _AchievementManager.LoadAchievements();
        
        player = GameObject.Find("_Major_Tom").GetComponent<Player>();

        _Bank = new Bank();
        
        DOTween.Init(true, true, LogBehaviour.ErrorsOnly);
        Application.targetFrameRate = 60;

        Chartboost.init( "YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", "YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", true );
    }

    public void Start() {
        _AchievementManager.AchievementUnlocked += (object sender, AchievementEventArg e) => {
            UnlockAchievement(e.Data);
        };
        // A missing save yields null, so a fresh list is used, then random picks pad it to three
        // entries; UpdateGoals reads indices 0 to 2 and needs all three.
        _ActiveAchievements = LoadActiveAchievements() ?? new List<Achievement>(3);
        while ( _ActiveAchievements.Count < 3 ) {
            _ActiveAchievements.Add( _AchievementManager.RandomAchievement( _ActiveAchievements.ToArray() ) );
        }
        SaveActiveAchievements();
        UpdateGoals();
        AtomCount = 0;
        metersTraveled = 0;
    }

    /// <summary>
    /// Starts a run: the player is restored to StartPosition with gravity back on, because Die
    /// zeroed gravity and parked the player off-screen.
    /// </summary>
    public void StartGame() {
        planetManager = new PlanetManager(visuals.planetSprites, visuals.atoms);

        player.GetComponent<Rigidbody2D>().gravityScale = 1;
        player.transform.position = StartPosition;
        player.Init();

        _metersTraveled = 0;

        visuals.MetersText.text = metersTraveled.ToString("D4") + "M";

        AtomCount = 0;
        visuals.AtomsText.text = AtomCount.ToString();

        _IsRunning = true;
        paused = false;
        deathHandled = false;

        planetManager.Init(player);

        if (_AchievementManager != null) {
            _AchievementManager.RegisterEvent(AchievementType.GameCount, _ActiveAchievements.ToArray(), 1);
        }
        // Multiplier level saved in PlayerPrefs; ProcessAtom turns it into a factor through
        // UpgradeInfo.GetMultiplierPower.
        _AtomMultiplier = PlayerPrefs.GetInt("_AtomMultiplier", 0);

        Camera.main.transform.position = new Vector3(0,0,-10);
        Chartboost.cacheInterstitial( "None" );
    }

    void Update() {
        // No planet manager exists before StartGame or after Die, so nothing in the frame runs
        // outside a run.
        if ( planetManager == null ) {
            return;
        }

        if ( IsDead() ) {
            if ( !deathHandled ) {
                Die();
                deathHandled = true;
            }
            return;
        }

        planetManager.Update();
        
        // StartPosition.x is 0, so distance is the player's rounded x: at x = 12.6 this gives 13,
        // shown as "0013 m".
        metersTraveled = Mathf.RoundToInt(StartPosition.x + player.transform.position.x);
        
        visuals.MetersText.text = metersTraveled.ToString("D4") + " m";

        DoCameraEveryFrame ();
    }

    public void OnPlanetLand() {
        if ( planetManager != null ) {
            SetCurrentPlanet();

            planetManager.NewPlanet();
        }
    }

    /// <summary>
    /// Ends a run. Detaching the player from its parent, zeroing gravity and velocity, and moving
    /// it to (1000, 1000) take it out of play. With SwitchScreen false, the method stops after
    /// cleanup and skips the death screen, the bank deposit, the records and the score report.
    /// </summary>
    public void Die(bool SwitchScreen = true) {
        _IsRunning = false;

        player.transform.SetParent( null );
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        player.transform.position = new Vector3(1000, 1000, 0);

        if ( planetManager != null ) {
            planetManager.CleanUp();
        }

        // Setting this to null makes Update return early until the next StartGame.
        planetManager = null;

        if ( SwitchScreen == true ) {
            InterfaceManager.instance.SwitchScreen(ActiveScreen.Death);
        } else {
            return;
        }
        
        if ( _AchievementManager != null ) {
            _AchievementManager.RegisterEvent(AchievementType.DeathCount, _ActiveAchievements.ToArray(), 1);
        }

        _Bank.Deposit(AtomCount);
        
        StoreBestMeters(metersTraveled);
        StoreBestAtoms(AtomCount);
        ReportScore(metersTraveled, LEADERBOARD_ID);
        DisplayGameStats();

        Chartboost.showInterstitial( "None" );
    }

    /// <summary>
    /// Sends the score to the platform leaderboard; the result arrives asynchronously and is only
    /// logged.
    /// </summary>
    void ReportScore(long score, string leaderboardID) {
        Debug.Log("Reporting score " + score + " on leaderboard " + leaderboardID);

        Social.ReportScore(score, leaderboardID, success => {
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
        });
    }

    public void DisplayGameStats() 
    {
        int BestMeters = PlayerPrefs.GetInt("_BestMeters");
        GameObject.Find( "Best_Meters_Text" ).GetComponent<Text>().text = "Record : " + BestMeters.ToString("N0") + "M";
        
        int BestAtoms = PlayerPrefs.GetInt("_BestAtoms");
        GameObject.Find( "Best_Atoms_Text" ).GetComponent<Text>().text = "Record : " + BestAtoms.ToString("N0");
        
        GameObject.Find( "Final_Meters_Text" ).GetComponent<Text>().text = metersTraveled.ToString("N0") + "M";
        GameObject.Find( "Final_Atoms_Text" ).GetComponent<Text>().text = AtomCount.ToString("N0");
        
        GameObject.Find( "Bank_Text" ).GetComponent<Text>().text = "Banco monedas: " + _Bank.GetBalance().ToString("N0");
    }

    /// <summary>
    /// Writes only on a strictly higher value, so ties and lower scores leave the record unchanged.
    /// </summary>
    void StoreBestMeters(int newMeters) {
        int BestMeters = PlayerPrefs.GetInt("_BestMeters", 0);
        if ( newMeters > BestMeters ) {
            PlayerPrefs.SetInt("_BestMeters", newMeters);
        }
    }

    void StoreBestAtoms(int newAtoms) {
        int BestAtoms = PlayerPrefs.GetInt("_BestAtoms", 0);
        if (newAtoms > BestAtoms) {
            PlayerPrefs.SetInt("_BestAtoms", newAtoms);
        }
    }

    /// <summary>
    /// The collected flag makes repeat contacts with the same atom count once. The atom's value is
    /// multiplied by the upgrade factor and truncated to an int, and one of the first three atom
    /// sounds is picked at random, since the int Range excludes 3.
    /// </summary>
    public void ProcessAtom(Atom _atom) {
        if ( _atom.collected == false ) {
            AtomCount += (int)(_atom.value * UpgradeInfo.GetMultiplierPower(_AtomMultiplier));
            
            if ( _AchievementManager != null ) {
                _AchievementManager.RegisterEvent(AchievementType.CollectAtoms, _ActiveAchievements.ToArray());
            }

            if ( _atom.GetAtomType() == AtomType.Special ) {
                if ( _AchievementManager != null ) {
                    _AchievementManager.RegisterEvent(AchievementType.CollectSpecialAtoms, _ActiveAchievements.ToArray());
                }
            }

            visuals.AtomsText.text = AtomCount.ToString();
            audio.PlayOneShot( visuals.atomSounds[ UnityEngine.Random.Range(0, 3) ] );

            _atom.collected = true;
        }
    }

    /// <summary>
    /// Matches the unlocked achievement to an active goal by its message text. On a match it slides
    /// the banner up from one banner height plus 5 units below its resting place, deposits the
    /// reward, and replaces that slot with a new random goal. It then saves both lists and
    /// refreshes the goal texts.
    /// </summary>
    void UnlockAchievement(Achievement data) {
        for( int a = 0; a < _ActiveAchievements.Count; a++ ) {
            if ( data.Message == _ActiveAchievements[a].Message ) {
                Debug.Log( "Unlocked: " + data.Message );
                
                RectTransform _ARect = GameObject.Find( "Achievement_Image" ).GetComponent<RectTransform>();
                Vector2 goHere = _ARect.position;
                Vector2 from = new Vector2(goHere.x, goHere.y - _ARect.rect.height - 5);
                _ARect.position = from;
                
                CanvasGroup _AGroup = _ARect.GetComponent<CanvasGroup>();
                _AGroup.alpha = 1;
                
                Text _AText = _ARect.FindChild( "_Achievement_Data_Text" ).GetComponent<Text>();
                _AText.text = data.Message + " ( " + data.reward + " )";
                
                StartCoroutine( AchievmentAnimation( _ARect, goHere, from ) );
                
                _Bank.Deposit( data.reward );
                _ActiveAchievements[a] = _AchievementManager.RandomAchievement( _ActiveAchievements.ToArray() );
                SaveActiveAchievements();
                _AchievementManager.SaveAchievements();
                UpdateGoals();
            }
        }
    }

    void UpdateGoals() {
        for ( int a = 0; a < 3; a++ ) {
            Text goalText = GameObject.Find( "Goal_Description_" + (a+1) ).GetComponent<Text>();
            goalText.text = _ActiveAchievements[a].Message;
        }
    }

    /// <summary>
    /// Slides the banner into place over 0.5 s, holds it for 1 s, then slides it back to its start
    /// over 0.5 s.
    /// </summary>
    IEnumerator AchievmentAnimation( RectTransform _ARect, Vector2 to, Vector2 from ) {
        yield return _ARect.DOMove(to, 0.5f).WaitForCompletion();
        yield return new WaitForSeconds(1);
        _ARect.DOMove(from, 0.5f);
    }

    /// <summary>
    /// The paused flag is set even when no planet has been landed on yet; only planet rotation
    /// depends on having one.
    /// </summary>
    public void PauseGame() {
        paused = true;
        if ( GetCurrentPlanet() == null ) {
            return;
        }
        GetCurrentPlanet().PauseRotation();
    }

    /// <summary>
    /// Rotation restarts at once, but paused stays true for another 0.15 s until the coroutine
    /// clears it.
    /// </summary>
    public void ResumeGame() {
        StartCoroutine( Resume() );
        if ( GetCurrentPlanet() == null ) {
            return;
        }
        GetCurrentPlanet().ResumeRotation();
    }
    
    IEnumerator Resume() {
        yield return new WaitForSeconds(0.15f);

        paused = false;
    }
    
    void OnDrawGizmos() {
        if ( !Application.isPlaying || planetManager == null ) {
            return;
        }

        planetManager.Draw();
    }
    
    public bool IsDead() {
        // if the player is below the botton of the screen
        Vector2 viewPortPos = Camera.main.WorldToViewportPoint( player.transform.position );
        // A viewport y below -0.15 means the player is more than 15% of the screen height under
        // the bottom edge.
        if ( viewPortPos.y < -0.15f ) {
            return true;
        }
        return false;
    }

    public void SetCurrentPlanet() {
        currentPlanet = planetManager.ClosestPlanet(player.transform.position);
    }

    /// <summary>
    /// Frames the current planet, the next planet and the peak of the current trajectory in one
    /// move. When any of them is missing, nothing happens. With roughly a 70% chance it also spawns
    /// a shooting star at a viewport x of 0.6 to 1.6, which can place it up to 60% of a screen
    /// width past the right edge.
    /// </summary>
    public void UpdateCamera() {
        if ( planetManager.NextPlanet() == null || currentPlanet == null || planetManager.GetTrajectory(currentPlanet) == null ) {
            return;
        }

        Vector2[] Targets = new Vector2[] {
            currentPlanet.GetPosition(),
            planetManager.NextPlanet().GetPosition(),
            planetManager.GetTrajectory(currentPlanet).HighestPoint()
        };
        
        StartCoroutine( AnimateCamera(0.3f, Targets) );

        if ( UnityEngine.Random.value > 0.3f ) {
            Vector2 starPosition = Camera.main.ViewportToWorldPoint(new Vector2(UnityEngine.Random.Range(0.6f, 1.6f), UnityEngine.Random.Range(0.2f, 0.8f)));
            Instantiate(visuals.ShootingStar, starPosition, Quaternion.identity);
        }
    }

    public void DoCameraEveryFrame() {
        if ( currentPlanet == null || planetManager.NextPlanet() == null || planetManager.GetTrajectory(currentPlanet) == null ) {
            return;
        }
        Vector2[] Targets = new Vector2[] {
            currentPlanet.GetPosition(),
            planetManager.NextPlanet().GetPosition(),
            planetManager.GetTrajectory(currentPlanet).HighestPoint()
        };

        Rect boundingBox = CameraExtensions.CalculateTargetsBoundingBox(3.5f, 6.5f, 3f, 3f, Targets);
        Vector3 pos = CameraExtensions.CalculateCameraPosition(boundingBox, -10f);
        
        // Closes part of the remaining gap each frame: at 60 fps the factor is about 4/60, so
        // roughly 6.7% of the distance per frame, which eases the camera toward the target.
        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, pos, Time.deltaTime*4);
        Camera.main.orthographicSize = CameraExtensions.CalculateOrthographicSize(boundingBox, Camera.main, 5, 5);
    }

    IEnumerator AnimateCamera(float duration, params Vector2[] targets) {
        Rect boundingBox = CameraExtensions.CalculateTargetsBoundingBox(3.5f, 6.5f, 3f, 3f, targets);
        Vector3 pos = CameraExtensions.CalculateCameraPosition(boundingBox, -10f);
        float t = 0;
        
        // The position is tweened by DOTween, while the loop below only keeps the orthographic
        // size updated each frame for about the same duration.
        Camera.main.transform.DOMove(pos, duration).SetEase(Ease.InOutQuad);
        
        while ( t < 1 ) {
            t += Time.smoothDeltaTime/duration;
            Camera.main.orthographicSize = CameraExtensions.CalculateOrthographicSize(boundingBox, Camera.main, 5, 5);
            yield return null;
        }
    }

    void SaveActiveAchievements() {
        PlayerPrefs.SetString("_ActiveAchievements", SaveUtils.ObjectToStr(_ActiveAchievements));
    }

    /// <summary>
    /// Returns whatever SaveUtils decodes from the stored string; Start treats a null result as
    /// having no saved goals.
    /// </summary>
    List<Achievement> LoadActiveAchievements() {
        return SaveUtils.StrToObject<List<Achievement>>(PlayerPrefs.GetString("_ActiveAchievements"));
    }

    public Planet GetCurrentPlanet() {
        return currentPlanet;
    }
    public Player GetPlayer() {
        return player;
    }
}
