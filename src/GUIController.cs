/*
 * Runs a mission's HUD: it applies the saved sound setting, holds time at zero until the briefing
 * (canvas child 4) is dismissed, counts down the mission clock, and swaps canvas children between
 * gameplay (0), pause (1), fail (2) and complete (3) panels. CheckTime reschedules itself each
 * second until the clock runs out or a result flag is set. Failed and Complete set those flags and
 * show their panel after a 3-second Invoke. The static levelbool is read by MainMenu to open level
 * select.
 */
using UnityEngine;
using UnityEngine.UI;


public class GUIController : MonoBehaviour {
    /// <summary>
    /// Set in the Inspector as a duration in seconds, then turned into an absolute deadline in
    /// Start.
    /// </summary>
    public float Mission_Time;
    float start_Time;
    public Text Timer_text;
    
    public Transform GameCanvas;
    /// <summary>
    /// Static, so other scripts can read and change it without a reference; reset from
    /// mission_targets_count on each Start.
    /// </summary>
    public static int Targets = 0;
    public int mission_targets_count;

    

    AudioSource audioSource;
    public AudioClip ButtonSound;
    public AudioClip BackgroundMusic;

    /// <summary>
    /// Set by NextLevel so MainMenu opens on the level-select panel; MainMenu clears it again.
    /// </summary>
    public static bool levelbool;
    bool missionComplete = false;
    bool missionFailed = false;
    public static bool touchCam;

    public GameObject powerButton;
    public GameObject crossHair;
	
	void Awake()
	{
    audioSource = Camera.main.gameObject.GetComponent<AudioSource>();
    // A stored 0 (or no key yet) means sound on; any other value mutes all audio through the
    // listener.
    if (PlayerPrefs.GetInt("sound") == 0)
    {
        AudioListener.volume = 1f;
        audioSource.clip = BackgroundMusic;
        audioSource.loop = true;
        audioSource.Play();
    }
    else
    {
        AudioListener.volume = 0f;
    }

    // Gameplay stays frozen until OkMission restores the time scale.
    Time.timeScale = 0;


        GameObject.FindGameObjectWithTag("joy").GetComponent<Image>().enabled = false;
	}

	void Start () {

		

		crossHair.SetActive(false);
		powerButton.SetActive(false);

		touchCam = false;
		
	    Targets = mission_targets_count;

		GameCanvas.GetChild(0).gameObject.SetActive(false);
		GameCanvas.GetChild(1).gameObject.SetActive(false);
		GameCanvas.GetChild(2).gameObject.SetActive(false);
		GameCanvas.GetChild(3).gameObject.SetActive(false);
		GameCanvas.GetChild(4).gameObject.SetActive(true);

		start_Time = Time.time;
		// Turns the duration into a deadline: 120 s set and Start at Time.time 5 gives 125.
		Mission_Time += Time.time;


		// Invoke runs on scaled time, so with the time scale at 0 this first tick waits until
		// OkMission resumes play.
		Invoke("CheckTime" , 0.3f);
		

       
		AdsManager.Instance.HideBanner();

	}

    public void ChangeCam()
    {
		touchCam = !touchCam;

        if(touchCam)
        {

            ActivateTouchCam();

        }
        else 
        {

            DeActivateTouchCam();

        }
    }

	public void OkMission()
	{
	// Hides the briefing and shows the gameplay panel, which CheckTime checks before failing.
	GameCanvas.GetChild(4).gameObject.SetActive(false);
	GameCanvas.GetChild(0).gameObject.SetActive(true);
	Time.timeScale = 1;
       GameObject.FindGameObjectWithTag("joy").GetComponent<Image>().enabled = true;
	}	


	void ActivateTouchCam()
	{
		GameObject.FindGameObjectWithTag("joy").GetComponent<Image>().enabled = false;
		Camera.main.transform.localEulerAngles = Vector3.zero;
		powerButton.SetActive(true);

		crossHair.SetActive(true);

		Camera.main.BroadcastMessage("SetValues" , SendMessageOptions.DontRequireReceiver);
        // The touch view sits closer behind the target (z -1.5) than the joystick view (z -3.5).
        Camera.main.transform.localPosition = new Vector3(1f,1.84f,-1.5f);	

	}

	void DeActivateTouchCam()
	{
		GameObject.FindGameObjectWithTag("joy").GetComponent<Image>().enabled = true;
		Camera.main.transform.localEulerAngles = Vector3.zero;

		powerButton.SetActive(false);

		crossHair.SetActive(false);

        Camera.main.transform.localPosition = new Vector3(1f,1.84f,-3.5f);
	}
	

	void CheckTime () {

		start_Time = Time.time;
		// Time.time does not advance while paused, so paused time is not counted; deadline 125 at
		// Time.time 65 gives 60, shown as "1:0", with seconds not zero-padded.
		int remain_time = (int)(Mission_Time - start_Time);
		int mins = remain_time / 60;
		int sec  = remain_time % 60;
		Timer_text.text = mins + ":" + sec;


		if(remain_time > 0 && missionComplete == false && missionFailed == false)
		{
			
		Invoke("CheckTime" ,1);
		}

		else if (missionComplete == false && missionFailed == false && GameCanvas.GetChild(0).gameObject.activeInHierarchy == true)
		{

		Failed();



		}

	}

	public void Paused()
	{
	Button_Click_Sound();
	GameCanvas.GetChild(0).gameObject.SetActive(false);
	GameCanvas.GetChild(1).gameObject.SetActive(true);
	Time.timeScale = 0;
		
		GameObject.FindGameObjectWithTag("joy").GetComponent<Image>().enabled = false;
        AdsManager.Instance.PauseAd_Unity_Heyzapp_admob_applovin_Startapp();		
	}

	public void Resume()

	{
	Button_Click_Sound();
	GameCanvas.GetChild(0).gameObject.SetActive(true);
	GameCanvas.GetChild(1).gameObject.SetActive(false);

	Time.timeScale = 1;
	GameObject.FindGameObjectWithTag("joy").GetComponent<Image>().enabled = true;
        AdsManager.Instance.HideBanner();	
	}

	public void Failed()
	{
	missionFailed = true;

	GameCanvas.GetChild(0).gameObject.SetActive(false);
	Invoke("ActFailPanel" , 3.0f);
	

	GameObject.Find("MobileJoystick").GetComponent<Image>().enabled = false;
	}

	public void Complete()
	{
	missionComplete = true;

    GameCanvas.GetChild(0).gameObject.SetActive(false);
		// Stores the highest loaded scene index reached; MainMenu unlocks that many level buttons.
		if(PlayerPrefs.GetInt("levels") < Application.loadedLevel)
		{
	    PlayerPrefs.SetInt("levels" , Application.loadedLevel);
		}
	    GameObject.Find("MobileJoystick").GetComponent<Image>().enabled = false;
	// Delay runs at time scale 1, so the panel appears 3 real seconds later and then stops time.
	Invoke("ActCompletePanel" , 3.0f);
	}




	void ActFailPanel()
	{
	GameCanvas.GetChild(2).gameObject.SetActive(true);
	Time.timeScale = 0;
    AdsManager.Instance.FailAd_Heyzapp_Admob_Unity_Applovin_Startapp();
	}

	void ActCompletePanel()
	{
	GameCanvas.GetChild(3).gameObject.SetActive(true);
	Time.timeScale = 0;
    AdsManager.Instance.CompleteAd_Unity_Admob_Applovin_StartAppIntertitial();
	}


	public void Retry()
	{
	Button_Click_Sound();
	Application.LoadLevel(Application.loadedLevel);
	}

	public void NextLevel()
	{
        // Makes the main menu open directly on level select.
        levelbool=true;
	Button_Click_Sound();
	Application.LoadLevel("MainMenu");
	}




	public void MainMenu()
	{
	Button_Click_Sound();
	Application.LoadLevel("MainMenu");
	}

	public void RateUs()
	{
	Button_Click_Sound();	
	Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.actiongame");
	}

	public void Button_Click_Sound()
	{
	audioSource.PlayOneShot(ButtonSound , 1f);
	}
}
