// Stand-in for the game's ad manager, its front to the ad networks, which are not rebuilt here:
// it shows no ad and prints each request.
using System;
using System.Runtime.CompilerServices;

public class AdsManager {
	public static readonly AdsManager Instance = new AdsManager();

	void Ask([CallerMemberName] string request = "") { Console.WriteLine("ad: " + request); }

	public void HideBanner() { Ask(); }
	public void ShowBannerAtTop() { Ask(); }
	public void ShowInterstitial() { Ask(); }
	public void ShowAppLovin() { Ask(); }
	public void PauseAd_Unity_Heyzapp_admob_applovin_Startapp() { Ask(); }
	public void FailAd_Heyzapp_Admob_Unity_Applovin_Startapp() { Ask(); }
	public void CompleteAd_Unity_Admob_Applovin_StartAppIntertitial() { Ask(); }
}
