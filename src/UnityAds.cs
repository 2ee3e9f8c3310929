/*
 * Shows a plain or a rewarded Unity ad and reports the outcome through shared static flags: viewed
 * means a show was started, and rewarded turns true only when the rewarded video's result callback
 * reports Finished.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public static class UnityAds {

	public static bool viewed = false;
	public static bool ShowAd() {
        viewed = false;
        // Initialization runs on every call, so an ad shows only if the SDK is already ready at
        // this moment.
        Advertisement.Initialize(Advertisement.gameId, Advertisement.testMode);
        if (Advertisement.isSupported && Advertisement.isInitialized && Advertisement.IsReady())
        {
            viewed = true;
        }
        if (viewed)
        {
            Advertisement.Show();
        }
        return viewed;
	}
    public static bool rewarded = false;
    public static bool ShowRewardedAd()
    {
        viewed = false;
        rewarded = false;
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // Rewarded is set later by this callback, so it can still be false when the method
            // returns.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            viewed = true;
        }
        return viewed;
    }

    private static void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                rewarded = true;
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }
}
