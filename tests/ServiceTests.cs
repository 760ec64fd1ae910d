/*
 * Checks how the game handles the platform services: Play Games sign-in, achievements and
 * leaderboard, ad outcomes, and in-app donations. The tests set static fields such as
 * `Advertisement.result`, `Advertisement.ready` and `UnityPurchasing.paid` to choose each outcome,
 * then check the notes shown and the log output.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void PlayGamesSignsInAtStartAndTheButtonsSignOutInAndShowTheBoards()
    {
        using var g = new Game();
        g.Do("click BtnSettings", "click BtnAchievements");
        // Sign-in happens on its own at start, so both notes are already there before any sign-in
        // button is pressed.
        Assert.Equal(new[] { "[ATTEMPTING LOGIN...]", "[LOGIN SUCCESSFUL!]" }, g.Notes);
        g.Do("click BtnSignIn");
        Assert.Contains("[SIGNED OUT]", g.Notes);
        Assert.False(Social.localUser.authenticated);
        g.Do("click BtnLeaderboard");
        Assert.True(Social.localUser.authenticated);
        g.Do("click Settings/BtnBack", "click BtnStart", "wait 1");
        Assert.Equal(0, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID_PLACEHOLDER"]);
        g.Save.Credits = 5000;
        g.Save.Save();
        // The submitted score is credits minus 100: 5000 gives 4900 and, below, 60000 gives 59900.
        Assert.Equal(4900, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID_PLACEHOLDER"]);
        g.Save.Credits = 60000;
        // Setting credits is enough to unlock the first two credit achievements at 60000; the
        // third stays locked.
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements["ACHIEVEMENT_ID_CREDITS_1"]);
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements["ACHIEVEMENT_ID_CREDITS_2"]);
        Assert.False(PlayGamesPlatform.Instance.achievements.ContainsKey("ACHIEVEMENT_ID_CREDITS_3"));
        g.Tab("SETTINGS").Do("click BtnExit", "click BtnSettings", "click BtnAchievements", "click BtnLeaderboard");
        Assert.Contains(g.output, l => l.StartsWith("Play Games achievements: ") && l.Contains("ACHIEVEMENT_ID_CREDITS_2 100%"));
        Assert.Contains("Play Games leaderboard LEADERBOARD_ID_PLACEHOLDER: best 59900", g.output);
    }

    [Fact]
    public void AdsReportTheirOutcomeOrThatTheyCannotShow()
    {
        using var g = new Game();
        var ads = g.host.root.GetComponent<ShowUnityAds>();
        Advertisement.result = ShowResult.Skipped;
        g.Do("click BtnSupport", "click BtnWatchAd");
        Advertisement.result = ShowResult.Failed;
        g.Do("click BtnWatchAd");
        Advertisement.ready = false;
        g.Do("click BtnWatchAd");
        // Calling `ShowAd(true)` directly while ads are not ready gives the same "can't show" note
        // as the button does.
        ads.ShowAd(true);
        // The short wait lets the queued notes appear before they are compared in order.
        g.Do("wait 0.02");
        Assert.Equal(new[] { "[ERROR: AD WAS SKIPPED]", "[ERROR: AD FAILED TO BE SHOWN.]", "[CAN'T SHOW ADD]", "[CAN'T SHOW ADD]" }, g.Notes);
    }

    [Fact]
    public void DonationsAreRefusedUnpaidAndThankedOnlyWhenATestSetsThemPaid()
    {
        using var g = new Game();
        // While purchases are not paid, each donation fails as declined and shows no note, and
        // restore is reported as unsupported on this platform.
        g.Do("click BtnSupport", "click BtnDonate0060", "click BtnDonate0140", "click BtnDonate0300", "click BtnDonate0800", "click BtnRestore");
        foreach (string id in new[] { "don0060", "don0140", "don0300", "don0800" })
        {
            Assert.Contains("Log: OnPurchaseFailed: FAIL. Product: '" + id + "', PurchaseFailureReason: PaymentDeclined", g.output);
        }
        Assert.Empty(g.Notes);
        Assert.Contains("Log: RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", g.output);
        UnityPurchasing.paid = true;
        g.Do("click BtnDonate0060", "click BtnDonate0800");
        // An unknown product id passed straight to `ProcessPurchase` produces the failure note,
        // after the two thank-you notes.
        g.host.root.GetComponent<Purchaser>().ProcessPurchase(new PurchaseEventArgs { purchasedProduct = new Product { definition = new ProductDefinition { id = "don9999" } } });
        g.Do("wait 0.02");
        Assert.Equal(new[] { "[THANK YOU FOR YOUR SUPPORT]", "[YOU ARE FAR TOO KIND! THANKS!]", "[PURCHACE FAILED]" }, g.Notes);
    }
}
