/*
 * Drives the main menu: it applies the saved sound setting, opens either the main panel (child 1)
 * or level select (child 2) depending on GUIController.levelbool, and unlocks level buttons up to
 * the stored "levels" value. Child 0 acts as a waiting panel shown for 3 seconds before the next
 * panel opens or a level loads, with both steps run through Invoke. The "sound" preference written
 * by sound() is the one GUIController reads in a mission.
 */
using UnityEngine;


	

public class MainMenu : MonoBehaviour {

	public Transform MainMenuCanvas;


	/// <summary>
	/// Canvas child index that ActivatePanel shows after the waiting panel.
	/// </summary>
	int panelNo = 1;
	int levelNo;

	public GameObject soundOn;

	public GameObject soundOff;

	AudioSource audioSource;
    public AudioClip ButtonSound;

    public AudioClip BackgroundMusic;

	void Awake()
	{
    audioSource = Camera.main.gameObject.GetComponent<AudioSource>();
    if (PlayerPrefs.GetInt("sound") == 0)
    {
        AudioListener.volume = 1f;
		soundOn.SetActive(true);
		soundOff.SetActive(false);
	
	}
    else
    {
		soundOn.SetActive(false);
		soundOff.SetActive(true);
        AudioListener.volume = 0f;
    }

        audioSource.clip = BackgroundMusic;
        audioSource.loop = true;
        audioSource.Play();
		// Undoes the zero time scale a mission may have left, so the delayed Invoke calls here
		// fire.
		Time.timeScale = 1;
	}

	void Start () {

		if(GUIController.levelbool==true)
        {
            print(true);
             MainMenuCanvas.GetChild(0).gameObject.SetActive(false);
		    MainMenuCanvas.GetChild(1).gameObject.SetActive(false);
		    MainMenuCanvas.GetChild(2).gameObject.SetActive(true);
		    MainMenuCanvas.GetChild(3).gameObject.SetActive(false);
        }
        else 
        {
            print("False");
             MainMenuCanvas.GetChild(0).gameObject.SetActive(false);
		    MainMenuCanvas.GetChild(1).gameObject.SetActive(true);
		    MainMenuCanvas.GetChild(2).gameObject.SetActive(false);
		    MainMenuCanvas.GetChild(3).gameObject.SetActive(false);


        }
		// Cleared once read, so later menu visits open the main panel.
		GUIController.levelbool=false;
		

		if(PlayerPrefs.HasKey("levels") == true)
		{

			// A stored 3 enables buttons 0 to 2 of the level-select panel.
			for (int i = 0 ; i<PlayerPrefs.GetInt("levels" );  i++)
			{
			   MainMenuCanvas.GetChild(2).GetChild(i).GetComponent<UnityEngine.UI.Button>().interactable = true;	

			}

		}

		else 
        {
           // First run: the key starts at 1 and no buttons are enabled by this loop.
           PlayerPrefs.SetInt("levels" , 1); 

        }   

        AdsManager.Instance.ShowBannerAtTop();
	}

	void ActivatePanel()
	{
		MainMenuCanvas.GetChild(0).gameObject.SetActive(false);
		MainMenuCanvas.GetChild(panelNo).gameObject.SetActive(true);
	}

	public void Play()
	{
	
    Button_Click_Sound();
	MainMenuCanvas.GetChild(0).gameObject.SetActive(true);
	MainMenuCanvas.GetChild(1).gameObject.SetActive(false);
	panelNo = 2;
	Invoke("ActivatePanel" , 3.0f);
    AdsManager.Instance.ShowInterstitial();
	}

	/// <summary>
	/// level_No is a build index; it is kept in levelNo because Invoke cannot pass arguments.
	/// </summary>
	public void LevelToLoad(int level_No)
	{
	Button_Click_Sound();
	levelNo = level_No;
	MainMenuCanvas.GetChild(0).gameObject.SetActive(true);
	MainMenuCanvas.GetChild(2).gameObject.SetActive(false);
	Invoke("LoadLevelByNo" ,  3.0f);
    AdsManager.Instance.ShowInterstitial();
	}

	public void Back()
	{
    Button_Click_Sound();
	MainMenuCanvas.GetChild(0).gameObject.SetActive(true);
	MainMenuCanvas.GetChild(2).gameObject.SetActive(false);
	panelNo = 1;
	Invoke("ActivatePanel" , 3.0f);
    AdsManager.Instance.ShowInterstitial();
	}

	void LoadLevelByNo()
	{
	Application.LoadLevel(levelNo);
	}

	public void ExitYes()
	{
	Button_Click_Sound();
	Application.Quit();
	}

	public void ExitNo()
	{
	Button_Click_Sound();
	MainMenuCanvas.GetChild(3).gameObject.SetActive(false);
	MainMenuCanvas.GetChild(1).gameObject.SetActive(true);
	}

	public void Exit()
	{
    Button_Click_Sound();
	MainMenuCanvas.GetChild(1).gameObject.SetActive(false);
	MainMenuCanvas.GetChild(3).gameObject.SetActive(true);
    AdsManager.Instance.ShowAppLovin();
	}

	public void MoreGame()
	{
	Button_Click_Sound();
	Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
	}

	/// <summary>
	/// 0 turns sound on, any other value mutes; both branches save the value so it survives
	/// restarts.
	/// </summary>
	public void sound(int s)
	{
		Button_Click_Sound();
		if(s==0)
		{
			soundOn.SetActive(true);
			soundOff.SetActive(false);
			PlayerPrefs.SetInt("sound",s);
            AudioListener.volume = 1f;
		}
        else 
        {
            soundOn.SetActive(false);
			soundOff.SetActive(true);
			PlayerPrefs.SetInt("sound",s);
            AudioListener.volume = 0f;
        }

	}

	public void RateUS()
	{
	Button_Click_Sound();	
	Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.actiongame");
	}

	public void Button_Click_Sound()
	{
	
	audioSource.PlayOneShot(ButtonSound , 1f);
	}
}
