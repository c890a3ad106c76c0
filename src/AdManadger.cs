using UnityEngine;
using UnityEngine.Events;
using com.apptutti.sdk;


/// <summary>
/// One persistent instance handles rewarded ads; reward state is static, so it is shared by every
/// instance.
/// </summary>
public class AdManadger : MonoBehaviour {
    private static int reward = 0;//0 - nothing
    private static float inpauseTime = -1; //indicates when user in pause
    private static float lastAdTime = -1; //time in seconds when last ad finished, to stop spam
    private static bool paused; //boolean that indicates if game is paused  
    private static AdRewards.CurrentAction rewardGiven = AdRewards.CurrentAction.finished;//is ad finihed? or is it canceled
    private static UnityAction afterRewarindFnc = delegate {}; //function to call after finish ad (not calling to changed scenes)
    private UserInfo userInfo;
    private bool initialized = false;
    private bool adsEnabled = false;

    // Use this for initialization
    void Awake () {
    	//instance only one ad manager
    	AdManadger[] ams = FindObjectsOfType<AdManadger>();
    	// A later duplicate destroys itself, so only the first instance initialises the SDK and
    	// receives ad callbacks.
    	if(ams.Length > 1){
    		Destroy(this.gameObject);
    		return;
    	}
    	DontDestroyOnLoad(this.gameObject);
    	
    	// adsEnabled stays false until this callback runs, so RunAd reports no ads before the SDK
    	// has initialised.
    	ApptuttiSDK.GetInstance().Init(new IInitListener(userInfo => {
				this.userInfo = userInfo;
				initialized = true;
	 			AfterInitialized();
				}, message => {
			 	Debug.Log(message);
			}));
    }

    void AfterInitialized () {
		adsEnabled = ApptuttiSDK.GetInstance().IsAdsEnabled();
   }

	// newReward is reward as id (AdRewards)
    public bool RunAd(int newReward, UnityAction onRewardAction){
    	if(adsEnabled){
			Debug.LogWarning(rewardGiven);

			// reward can be obtained once per 10 seconds, to prevent spam
			if(Time.unscaledTime - lastAdTime < 10 && rewardGiven == AdRewards.CurrentAction.needToClaim){
				HintManager.createHint("You need to wait!");
				return false;
			}
			rewardGiven = AdRewards.CurrentAction.pending; //set how reward in processing

			afterRewarindFnc = onRewardAction;//after watching do something
			
			reward = newReward; //set reward for user
			
			// Unscaled time, so setting timeScale to zero does not change the spacing between ads.
			lastAdTime = Time.unscaledTime; //update time of last running ad

			// Exiting the ad always reports "finish"; this only marks the reward as ready, and
			// Update pays it out later.
			ApptuttiSDK.GetInstance().RewardedVideoAd(new IAdsListener(() => { //on add loaded action
		 		Debug.Log("Ads Loaded");
			}, () => { //ON EXIT from ad
				HandleShowResult("finish");
			}));
		}else{
			HintManager.createHint("No ads, try later!");
		}

		return adsEnabled;
    }

    
    //CALLED when window focused or unfocused
    void OnApplicationFocus(bool focus){
    	OnApplicationPause(!focus);
    }
    
    //CALLED when game paused or unpaused
    void OnApplicationPause(bool pause){
    	paused = pause;
    	// Resuming with a reward still waiting restarts the one-second delay before it is paid.
    	if(!pause && rewardGiven == AdRewards.CurrentAction.needToClaim){
    		//indicates that user in pause for
    		inpauseTime = Time.unscaledTime; 
    	}
    	
    }
    
    // Update is called once per frame
    void Update () {
    	// The reward is paid on the first frame at least one unscaled second after arming; closed
    	// at 20.0, it is paid at 21.0 or later.
    	if(inpauseTime != -1 && inpauseTime <= Time.unscaledTime -1){
    		inpauseTime = -1;
    		giveReward();
    	}
    }
    
    // give reward (you need both to check if paused and rewardGiven ON TRUE) 
    private void giveReward(){
    	Debug.Log(rewardGiven);
    	// While paused nothing changes and the reward keeps waiting until a resume re-arms the
    	// timer.
    	if(!paused && rewardGiven == AdRewards.CurrentAction.needToClaim){ //if successfull and when user not paused and successfully exited ad 
			rewardGiven = AdRewards.CurrentAction.finished; //set reward to finish
			if(reward == AdRewards.revive){ //user died inside level - revive
				// Health is given before the callback, and respawn runs last.
				User user = FindObjectOfType<User>();
				user.giveBonus("health", AdRewards.reviveHealth, true);
				afterRewarindFnc();
				user.respawn();
			}else if(reward == AdRewards.addMoney){
				// A missing "money" key reads as 0, so the first reward stores just the bonus
				// amount.
				PlayerPrefs.SetInt("money",PlayerPrefs.GetInt("money")+AdRewards.addMoneyAmm);
				afterRewarindFnc();
			}else{
				afterRewarindFnc();
			}
		}
		else if(!paused){ //some other case (when you can't get reward from watching full ad)
			rewardGiven = AdRewards.CurrentAction.finished;
		}
		
    }
    
    // handle showResult
    private void HandleShowResult (string action)
	{
		switch (action) {
			case "finish":
				rewardGiven = AdRewards.CurrentAction.needToClaim;  //reward ready 
				inpauseTime = Time.unscaledTime; //set time of pause
 				break;
 			default:
 				rewardGiven = AdRewards.CurrentAction.calceled; //video calceled before end - no reward
 				giveReward();//will not give reward
 				break;
 		}
	}
	
}
