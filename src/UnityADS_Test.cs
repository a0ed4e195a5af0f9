/*
 * Wraps Unity Ads. It shows the default ad when one is ready, and shows the "rewardedVideo"
 * placement with a callback that calls GameManager.RewardedAdsSuccess only for a finished view.
 * Instance and static entry points do the same work, so both UI events and other code can use
 * them.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityADS_Test : MonoBehaviour {


    private void OnEnable()
    {
        // Tells the Animator, if there is one, whether a rewarded ad is ready at the moment of
        // enabling.
        if(GetComponent<Animator>() != null)GetComponent<Animator>().SetBool("IsActive", IsRewardedADSReady());
    }
    public void ShowADS()
    {
        // Nothing happens when no ad is ready.
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }
    public static void ShowADS_Static()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }
    public static void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // The result arrives later, through HandleShowResult.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }
    public static bool IsRewardedADSReady()
    {
        return Advertisement.IsReady("rewardedVideo");
    }
    public void ShowRewardedAdPublic()
    {
        ShowRewardedAd();
    }
    private static void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished view grants the reward; skipped and failed views only log.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                GameManager.RewardedAdsSuccess();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
