// Stand-in for the StartApp ad SDK: no ad is shown here, so a back press is never handled by it.
using System;

namespace StartApp {
public static class StartAppWrapper {
	public static void loadAd() { Console.WriteLine("StartApp: loadAd"); }
	public static bool onBackPressed(string gameObjectName) { return false; }
}
}
