/*
 * Drives the store as the player uses it: reward-video purchases, coin purchases, saved shop data,
 * star unlocks and the coin-shop and continue menus. PluginManager.VideoAdAnswer and
 * PluginManager.OfferWallPoints set in advance what the ad and offer-wall plugins report. Calls to
 * EngineHost.RunSeconds let a video or a menu animation play out before the results are read. Menu
 * flows are tapped through object names and paths, and most results are checked through
 * StoreManager.Instance and the file StoreDataManager reloads.
 */
using System.Collections.Generic;
using IAP;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using UnityEngine;
using Xunit;

/// <summary>The store: coins and game items, and the purchases paid for by watching reward videos.</summary>
public class StoreTests : FreshGame
{
    [Fact]
    public void ACoinPackIsGrantedAtTheThirdWatchedVideoAndACanceledVideoEarnsNothing()
    {
        StartGame();
        var succeeded = new List<string>();
        var failed = new List<string>();
        StoreManager.Instance.InAppPurchuaseSuccess += succeeded.Add;
        StoreManager.Instance.InAppPurchuaseFail += failed.Add;

        var rounds = new List<int[]>();
        // Each round tries the 10k pack once and records the PlayerPrefs video counter and the
        // coins after the video.
        for (int i = 0; i < 3; i++)
        {
            StoreManager.Instance.TryPurchuase(IAPItemID.iap_currency_pack_10k);
            EngineHost.RunSeconds(2f);
            rounds.Add(new[] { PlayerPrefs.GetInt("iap_currency_pack_10k_adcounts"), StoreManager.Instance.CurrencyCount });
        }
        // The counter reads 2, then 1, then 3. Coins stay 0 until the third watch grants 10000,
        // and only that watch raises a success event.
        Assert.Equal(new[] { new[] { 2, 0 }, new[] { 1, 0 }, new[] { 3, 10000 } }, rounds);
        Assert.Equal(new[] { "iap_currency_pack_10k" }, succeeded);

        // A canceled video raises the fail event for the 3k pack and adds no coins. It also leaves
        // the Everything dim layer inactive.
        PluginManager.VideoAdAnswer = VideoAdResult.Canceled;
        StoreManager.Instance.TryPurchuase(IAPItemID.iap_currency_pack_3k);
        EngineHost.RunSeconds(2f);
        Assert.Equal(new[] { "iap_currency_pack_3k" }, failed);
        Assert.Equal(10000, StoreManager.Instance.CurrencyCount);
        Assert.False(DimmManager.Instance.layers[(int)DimmLayer.Everything].gameObject.activeSelf);
    }

    [Fact]
    public void OfferWallCoinsBuyGameItemsAndVehiclesAndEverythingIsSaved()
    {
        // Offer-wall points set before StartGame are credited as coins when the game starts.
        PluginManager.OfferWallPoints = 500;
        StartGame();
        Assert.Equal(500, StoreManager.Instance.CurrencyCount);

        StoreManager.Instance.SetCurrencyCount(7000);
        Assert.True(StoreManager.Instance.TryCurrencyPurchase(GameItemID.continue_level));
        // Starting from 7000, one continue_level is bought, but seven more are refused.
        Assert.False(StoreManager.Instance.TryCurrencyPurchase(GameItemID.continue_level, 7));
        Assert.True(StoreManager.Instance.TryCurrencyPurchase(IAPItemID.iap_vehicle_1));
        // After vehicle 1 as well, 1000 coins remain, which is not enough for two more continues.
        Assert.False(StoreManager.Instance.TryCurrencyPurchase(GameItemID.continue_level, 2));

        // The reloaded file shows each coin purchase was saved: 1000 coins, one continue and one
        // purchase of vehicle 1.
        ShopData saved = StoreDataManager.LoadStoreData();
        Assert.Equal(new[] { 1000, 1, 1 }, new[] { saved.CurrencyCount, saved.GetItemCount(GameItemID.continue_level),
            saved.GetItemPurchaseHistory("iap_vehicle_1").PurchaseCount });
        Assert.True(StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_vehicle_1));
    }

    [Fact]
    public void CoinsWonInALevelBuyAContinueInTheCoinShopWhichTheTimeUpMenuSpendsAndCloses()
    {
        Play("level01");
        Program.Park(3f, 0.5f);
        // Parking in level01 and waiting wins coins. Escape then returns to the menus, where the
        // coin shop is reached through the not-enough-coins menu.
        EngineHost.RunSeconds(6f);
        Press(KeyCode.Escape);
        EngineHost.RunSeconds(2f);
        Program.Tap("PlayButton");
        Program.Tap("PoliceCard");
        Program.Tap("CommonCurrencyMenus/CommonCurrencyNotEnoughMenu/BuyCoins");
        Program.Tap("BuyContinue");
        // The continue uses up all the coins won, leaving 0 coins and one continue_level item.
        Assert.Equal(new[] { 0, 1 }, new[] { StoreManager.Instance.CurrencyCount, StoreManager.Instance.GetGameItemCount(GameItemID.continue_level) });

        Program.Tap("Shop_Currency/Close");
        Program.Tap("level01");
        EngineHost.RunSeconds(2f);
        Program.Pedal(60f, () => Game.IsGameStarted);
        // Full throttle until the level starts, then hard braking to a stop. The car then stands
        // idle for 24 s, until the time-up menu offers a continue.
        Program.Pedal(-150f, () => Game.Vehicle.Velocity < 0.01f);
        Program.Lift();
        EngineHost.RunSeconds(24f);
        Program.Tap("ContinueCurrencyContinue");
        EngineHost.RunSeconds(1f);
        Assert.Equal(GameState.Playing, Game.GameState);
        Assert.False(Open("ContinueCurrencyMenu"));
        // Spending the continue resumes play, closes ContinueCurrencyMenu and uses up the only
        // item.
        Assert.Equal(0, StoreManager.Instance.GetGameItemCount(GameItemID.continue_level));
    }

    [Fact]
    public void AllLevelsBoughtWithVideosAreUnlockedOnceByANewVersionAndNothingCountsAsPaidForMoney()
    {
        StartGame();
        int unlocks = 0;
        LevelScoreDataManager.Instance.AllLevelsUnlocked += () => unlocks++;
        StoreManager.Instance.TryPurchuase(IAPItemID.iap_level_all);
        EngineHost.RunSeconds(2f);
        // Buying all levels with videos raises no AllLevelsUnlocked event right away.
        Assert.Equal(0, unlocks);

        PlayerPrefs.SetInt("AllLevelUnlockedThisVersion1.0", 0);
        StoreManager.Instance.InitInApps();
        // With the version flag reset to 0, two calls to InitInApps raise the event only once, so
        // the first call marks the version as done.
        StoreManager.Instance.InitInApps();
        Assert.Equal(1, unlocks);
        Assert.False(StoreManager.Instance.ItemRealPurchuaseCheck("iap_level_all", false));
        // Neither item counts as bought with real money, because the levels came from videos.
        Assert.False(StoreManager.Instance.ItemRealPurchuaseCheck("iap_deluxe", true));
    }

    [Fact]
    public void StarsUnlockADifficultyPackOnlyWhenTheyFirstReachItsRequirement()
    {
        StartGame();
        var unlocked = new List<IAPItemID>();
        StoreManager.Instance.ItemUnlockedWithStars += unlocked.Add;

        // An event fires only when the count reaches a requirement from below. The rises to 4 and
        // 11 yield Kids then Fun, while 6 and 12 add nothing. Dropping to 3 falls below both, and
        // 10 reaches both again, so Kids and Fun fire a second time.
        foreach (int stars in new[] { 4, 6, 11, 12, 3, 10 }) StoreManager.Instance.SetCurencyStarCount(stars);

        Assert.Equal(new[] { IAPItemID.iap_level_Kids, IAPItemID.iap_level_Fun, IAPItemID.iap_level_Kids, IAPItemID.iap_level_Fun }, unlocked);
        Assert.Equal(10, StoreManager.Instance.GetCurencyStarCount());
    }

    [Fact]
    public void AWinOnAnotherDifficultyLeavesTheStoresStarsAsTheyAre()
    {
        Play("level01", difficulty: GameDifficulty.Kids);
        // The stars are set after the level has loaded. The win on Kids then leaves the count at
        // 3.
        StoreManager.Instance.SetCurencyStarCount(3);
        Program.Pedal(60f, () => GameManager.Instance.IsGameStarted);
        Program.Lift();
        GameManager.Instance.PlayEndGameAnimation(GameResult.Success);
        EngineHost.RunSeconds(3f);

        Assert.Equal(3, StoreManager.Instance.GetCurencyStarCount());
    }
}
