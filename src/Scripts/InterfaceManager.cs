/*
 * Drives the menu UI. Each screen is a TweenGroup found by the name of an ActiveScreen value, and
 * SwitchScreen animates the old group out and the new one in. Button handlers switch screens and
 * start or end a round through Game.instance. Upgrade handlers read levels from PlayerPrefs,
 * charge the Game's bank and then redraw the upgrades screen from UpgradeInfo prices. Audio
 * toggles use each audio source's volume as the on/off flag.
 */
using UnityEngine;
using DG.Tweening;

public class InterfaceManager : MonoBehaviour {

    private static InterfaceManager _instance;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached; stays null while no InterfaceManager
    /// is in the scene.
    /// </summary>
    public static InterfaceManager instance
    {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<InterfaceManager>();
            }
            return _instance;
        }
    }
	
    public TweenGroup[] tweenGroups;
	/// <summary>
	/// Starts at the enum's default value, which SwitchScreen animates out on its first call.
	/// </summary>
	private ActiveScreen currentScreen;
	
	void Start () {
        DOTween.Init(true, true, LogBehaviour.ErrorsOnly);
		// Every group but the first starts off screen, so index 0 is the only screen shown at
		// launch and inspector order matters.
		for(int i = 1; i < tweenGroups.Length; i++){
		    tweenGroups[i].SetStartingPosition(TweenGroup._StartingPosition.OffScreen);
		}
		tweenGroups[0].SetStartingPosition(TweenGroup._StartingPosition.OnScreen);
		
	}
	
	public void SelectGame(){
        SwitchScreen(ActiveScreen.Game);
        ToggleMenuAlpha(0f, 0.3f);

        // Only starts a round when none is running, so returning to the game from a paused round
        // does not restart it.
        if(!Game.instance._IsRunning){
            Game.instance.StartGame();
        }
	}

    public void ToggleMenuAlpha(float _alpha, float _speed){
        // The background is looked up by object name on every call, so it must keep the name
        // Menu_Background.
        UnityEngine.UI.Image img = GameObject.Find("Menu_Background").GetComponent<UnityEngine.UI.Image>();
        img.DOFade(_alpha, _speed);
    }

    public void ToggleMenuAlpha(float _alpha, float _speed, System.Action CallBack){
        UnityEngine.UI.Image img = GameObject.Find("Menu_Background").GetComponent<UnityEngine.UI.Image>();
        // The callback runs only once the fade tween completes.
        img.DOFade(_alpha, _speed).OnComplete(() => CallBack());
    }
	
	public void SelectMenu(){
        if(Game.instance._IsRunning){
            // Leaving for the menu ends a running round through Die(false).
            Game.instance.Die(false);
        }
        SwitchScreen(ActiveScreen.Menu);
	}
	
    public void SelectUpgrades(){
		SwitchScreen(ActiveScreen.Upgrades);
        UpdateUpgradesScreen();
	}
	
	public void SelectOptions(){
		SwitchScreen(ActiveScreen.Options);
	}
	
	public void ResumeGame(){
		SwitchScreen(ActiveScreen.Game);
	}

    public void ViewGoals(){
        SwitchScreen(ActiveScreen.Goals);
    }

    void UpdateUpgradesScreen(){
        // N0 formats the balance with group separators and no decimals, e.g. 12500 becomes 12,500
        // under an English culture.
        GameObject.Find("Upgrades_Screen").transform.FindChild("AtomBankText").GetComponent<UnityEngine.UI.Text>().text = Game.instance._Bank.GetBalance().ToString("N0");

        // Rows are fixed: item 0 is jump, item 1 the atom multiplier, item 2 the magnet. Each
        // shows the price of the next level from UpgradeInfo, or MAX once the stored level reaches
        // 3, and picks indicator and icon sprites by level, so those arrays need entries for
        // levels 0 to 3.
        int jmpLevel = PlayerPrefs.GetInt("_JumpLevel", 0);
        Game.instance.visuals.upgradeVisuals.items[0].levelIndicator.sprite = GetIndicatorSprite(jmpLevel);
        Game.instance.visuals.upgradeVisuals.items[0].info.text = jmpLevel < 3 ? UpgradeInfo.GetJumpSpeedCost(jmpLevel).ToString("N0") : "MAX";
        Game.instance.visuals.upgradeVisuals.items[0].iconImage.sprite = Game.instance.visuals.upgradeVisuals.items[0].UpgradeIcons[jmpLevel];

        int atomLevel = PlayerPrefs.GetInt("_AtomMultiplier", 0);
        Game.instance.visuals.upgradeVisuals.items[1].levelIndicator.sprite = GetIndicatorSprite(atomLevel);
        Game.instance.visuals.upgradeVisuals.items[1].info.text = atomLevel < 3 ? UpgradeInfo.GetMultiplierCost(atomLevel).ToString("N0") : "MAX";
        Game.instance.visuals.upgradeVisuals.items[1].iconImage.sprite = Game.instance.visuals.upgradeVisuals.items[1].UpgradeIcons[atomLevel];

        int magLevel = PlayerPrefs.GetInt("_MagnetLevel", 0);
        Game.instance.visuals.upgradeVisuals.items[2].levelIndicator.sprite = GetIndicatorSprite(magLevel);
        Game.instance.visuals.upgradeVisuals.items[2].info.text = magLevel < 3 ? UpgradeInfo.GetMagnetCost(magLevel).ToString("N0") : "MAX";
        Game.instance.visuals.upgradeVisuals.items[2].iconImage.sprite = Game.instance.visuals.upgradeVisuals.items[2].UpgradeIcons[magLevel];
    }

    Sprite GetIndicatorSprite(int level){
        return Game.instance.visuals.upgradeVisuals.levelIndicators[level];
    }

    public void UpgradeJump(){
        int jmpLevel = PlayerPrefs.GetInt("_JumpLevel", 0);
        if(jmpLevel >= 3) return;

        // Strictly greater: with exactly 2000 in the bank at level 0, the 2000 jump upgrade is not
        // bought.
        if(Game.instance._Bank.GetBalance() > UpgradeInfo.GetJumpSpeedCost(jmpLevel)){
            Game.instance._Bank.Withdraw(UpgradeInfo.GetJumpSpeedCost(jmpLevel));
            
            if(jmpLevel < 3) jmpLevel++;
            PlayerPrefs.SetInt("_JumpLevel", jmpLevel);
        }
        // Redraws whether or not anything was bought.
        UpdateUpgradesScreen();
    }

    public void UpgradeMagnet(){
        int currentLevel = PlayerPrefs.GetInt("_MagnetLevel", 0);
        if(currentLevel >= 3) return;

        // Greater or equal: a balance of exactly 2500 buys magnet level 1 from level 0.
        if(Game.instance._Bank.GetBalance() >= UpgradeInfo.GetMagnetCost(currentLevel)){
            Game.instance._Bank.Withdraw(UpgradeInfo.GetMagnetCost(currentLevel));

            if(currentLevel < 3) currentLevel++;

            PlayerPrefs.SetInt("_MagnetLevel", currentLevel);
        }
        UpdateUpgradesScreen();
    }

    public void ShowGamecenter(){
        Social.ShowLeaderboardUI();
    }

    public void ToggleMusic(){
        // Volume doubles as the play state: above 0 pauses and mutes, otherwise plays and sets
        // full volume.
        bool play = Camera.main.audio.volume > 0;

        if(play){
            Camera.main.audio.Pause();
        } else {
            Camera.main.audio.Play();
        }

        Camera.main.audio.volume = play ? 0 : 1;
    }

    public void ToggleSound(){
        // Flips the game's effects volume between 0 and 0.2.
        float vol = Game.instance.audio.volume > 0 ? 0 : 0.2f;
        Game.instance.audio.volume = vol;
    }

    public void UpgradeMultiplier(){
        int atomMultiplier = PlayerPrefs.GetInt("_AtomMultiplier", 0);
        if(atomMultiplier >= 3) return;

        // Same strict comparison as UpgradeJump; level 0 needs more than 5000.
        if(Game.instance._Bank.GetBalance() > UpgradeInfo.GetMultiplierCost(atomMultiplier)){
            Game.instance._Bank.Withdraw(UpgradeInfo.GetMultiplierCost(atomMultiplier));

            if(atomMultiplier < 3) atomMultiplier++;

            PlayerPrefs.SetInt("_AtomMultiplier", atomMultiplier);
        }
        UpdateUpgradesScreen();
    }

    public void SwitchScreen(ActiveScreen _screen){
		// Groups are looked up through TweenUtils.GetGroup by the enum value's name string. The
		// outgoing group is played before currentScreen changes, then the incoming one.
		TweenGroup oldGroup = TweenUtils.GetGroup(tweenGroups, currentScreen.ToString());
		oldGroup.PlayAllTo();
		
		currentScreen = _screen;
		
		TweenGroup newGroup = TweenUtils.GetGroup(tweenGroups, currentScreen.ToString());
		newGroup.PlayAllFrom();
	}
}
