/*
 * Shows Unity Ads on request. A skippable request plays the default placement with no result
 * handling. A non-skippable request plays the rewardedVideo placement and reports its outcome as
 * an on-screen note. If the chosen placement is not ready, a note is shown instead and no ad
 * plays.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ShowUnityAds : MonoBehaviour
{

    public void ShowAd(bool skipable)
    {
        if (skipable)
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
            else
            {
                ObjectFactory.NewNote("Can't show add");
            }
        }
        else
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
            }
            else
            {
                ObjectFactory.NewNote("Can't show add");
            }
        }
    }

    /// <summary>
    /// Turns the ad outcome into a note; no reward or other state is granted here, even for
    /// Finished.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                ObjectFactory.NewNote("Thank you for your support!");
                break;
            case ShowResult.Skipped:
                ObjectFactory.NewNote("Error: Ad was skipped");
                break;
            case ShowResult.Failed:
                ObjectFactory.NewNote("Error: Ad failed to be shown.");
                break;
        }    
    }
}
