/*
 * Each test starts the program, drives it with the host's command strings through Do, and checks
 * UI text and manager state. Economy calls go to the Network object's GOTNetworkManager.Economy,
 * while credits and purchased products are set from the test side through
 * AddVirtualCurrencyForTest and SetPurchasedForTest. MessageKit observers copy posted purchases,
 * errors and ad results into local lists, so the asserts check both what happened and in what
 * order. Tests that switch on the full version or change the ad result undo it in finally, because
 * GameOptions and Advertisement keep that state for later tests in the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Configuration;
using Example;
using PlayFab;
using PlayFab.ClientModels;
using Prime31.MessageKit;
using UI.ModalWindows;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static Tests.Host;

namespace Tests
{
    /// <summary>
    /// The player's credits and items on the game server stand-in, the store, the avatars and
    /// backgrounds they bring, the full-version purchase and the reward-ad steps.
    /// </summary>
    public class EconomyTests
    {
        /// <summary>
        /// Prefix of a host "call" command aimed at the Network object; the trailing dot lets a
        /// method name and its arguments follow, as in Economy + "RefreshUserInventory".
        /// </summary>
        private const string Economy = "call Network GOTNetworkManager.Economy.";

        /// <summary>Each test talks to a server of its own, which starts empty.</summary>
        public EconomyTests()
        {
            // xUnit builds a new instance of the class for every test, so this runs once before
            // each [Fact].
            UseNewServer();
        }

        /// <summary>
        /// The cast gives the tests the view's text field, where the purchase and ad steps put
        /// their outcome message.
        /// </summary>
        private static InformationModalWindowView Information
        {
            get { return (InformationModalWindowView)UIManager.Instance._GetModalWindow(ModalWindowType.Information); }
        }

        /// <summary>The title gives the signed-in player credits, and the game reads its inventory again.</summary>
        private static void AddCredits(int amount)
        {
            // The credits are granted from the title's side, the path the client call in the first
            // test is refused; the refresh and its half-second wait let the credits text show the
            // new balance before the caller asserts on it.
            PlayFabServer.AddVirtualCurrencyForTest("GC", amount);
            Do(Economy + "RefreshUserInventory", "wait 0.5");
        }

        [Fact]
        public void CreditsBuyItemsAndTheCatalogStocksTheStore()
        {
            Program.Start();
            // The wait lets the inventory text show the starting balance before it is read.
            Do("wait 1");
            var credits = Program.Find("UI/Panels/MainMenu/ContainerGameObject/Credits").GetComponent<PlayerInventoryText>().Text;
            Assert.Equal("GC 0", credits.text);
            Assert.True(Program.Find("UI/Panels/Store").GetComponent<StorePanelView>().btnStore.activeSelf);
            // Purchases and redeemed coupons share one list, and every PlayFab error is kept in
            // posting order, so the later asserts can match each refusal to the call that caused
            // it.
            var bought = new List<ItemInstance>();
            var refused = new List<PlayFabErrorCode>();
            MessageKit<List<ItemInstance>>.addObserver(MessageTypes.OnPurchaseItem, bought.AddRange);
            MessageKit<List<ItemInstance>>.addObserver(MessageTypes.OnRedeemCoupon, bought.AddRange);
            MessageKit<PlayFabError>.addObserver(MessageTypes.OnPlayFabError, e => refused.Add(e.Error));

            // The client cannot grant itself credits; the title can.
            Do(Economy + "PurchaseItem avatar_005 GC 100 main", Economy + "AddVirtualCurrency GC 300", "wait 0.5");
            // Neither call changed the balance: the purchase found 0 credits and the client's
            // AddVirtualCurrency was refused.
            Assert.Equal("GC 0", credits.text);
            AddCredits(300);
            Assert.Equal("GC 300", credits.text);
            // The purchase costs 100 of the 300 granted, so the balance shows 300 - 100 = 200; the
            // coupon code is unknown and adds an error, not an item.
            Do(Economy + "PurchaseItem avatar_005 GC 100 main", Economy + "ReedemCoupon FREE-GAME", "wait 0.5");
            Assert.Equal("GC 200", credits.text);
            Assert.Equal(new[] { "avatar_005" }, bought.Select(i => i.ItemId));
            // The order follows the calls: the purchase at 0 credits, the client's own credit
            // grant, then the coupon.
            Assert.Equal(new[] { PlayFabErrorCode.InsufficientFunds, PlayFabErrorCode.APINotEnabledForGameClientAccess, PlayFabErrorCode.CouponCodeNotFound }, refused);
            Assert.Contains(GOTNetworkManager.Economy.Inventory.Inventory, i => i.ItemId == "avatar_005");

            // The store panel is opened before ShowItems fills its grid with the avatars category.
            Do("call UI UIButtonManager._SwitchPanelTo UI/Panels/Store", "wait 1", "call UI/Panels/Store StorePanelView.ShowItems avatars");
            var shown = Program.Find("UI/Panels/Store/contentsGrid").GetComponentsInChildren<Text>().Select(t => t.text);
            // Each entry gives its name then its price, and the bought avatar_005 is still listed
            // next to avatar 6.
            Assert.Equal(new[] { "Avatar 5", "100 Galactic Credits", "Avatar 6", "100 Galactic Credits" }, shown);
        }

        [Fact]
        public void CatalogArtIsFetchedCachedAndOfferedByThePickersWhenOwned()
        {
            Program.Start();
            AddCredits(300);
            // 100 + 200 uses all 300 credits granted, so both purchases go through.
            Do(Economy + "PurchaseItem avatar_005 GC 100 main", Economy + "PurchaseItem background_1 GC 200 main", "wait 0.5");
            var addons = AddonManager.Instance;
            // Every catalog entry has an addon whose icon sprite is named after its item id.
            Assert.All(NetworkEconomy.Catalog, c => Assert.Equal(c.ItemId, addons.Items.Single(i => i.Id == c.ItemId).IconSprite.name));
            // background_2 was not bought, yet its icon file exists, so icons are written for the
            // whole catalog and not just owned items.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "background_2_icon.png")));

            // The next start reads the art back, and the owned background brings its larger images.
            Program.Start();
            Do("wait 1");
            // The full sprite is checked on the owned background_1 only.
            Assert.NotNull(AddonManager.Instance.Items.Single(i => i.Id == "background_1").FullSprite);
            // avatar_006 is not owned, yet its sprite is found by id.
            Assert.Equal("avatar_006", AddonManager.Instance.GetAvatarByAvatarId("avatar_006").name);

            var selected = new List<string>();
            // Avatar messages carry the player and the avatar id; only the id is kept, and
            // backgrounds go into the same list so the two picks can be checked in order.
            MessageKit<int, string>.addObserver(MessageTypes.OnAvatarSelected, (player, avatar) => selected.Add(avatar));
            MessageKit<string>.addObserver(MessageTypes.OnBackgroundSelected, selected.Add);
            Do("call UI UIButtonManager._ShowModalWindow UI/Windows/AvatarPicker");
            // Only buttons whose GameObject is active count as offered.
            var offered = Program.Find("UI/Windows/AvatarPicker/AvatarPicker").GetComponent<AvatarPicker>().myButtons.Where(b => b.gameObject.activeSelf);
            // The avatar picker offers the first four avatars only, owned or not.
            Assert.Equal(new[] { "avatar_001", "avatar_002", "avatar_003", "avatar_004" }, offered.Select(b => b.GetComponentInChildren<Image>().sprite.name));
            // Button3 carries avatar_004, as the final assert on the selections shows.
            Do("click UI/Windows/AvatarPicker/AvatarPicker/Button3");
            // Picking an avatar closes the picker window.
            Assert.False(UIManager.Instance._GetModalWindow(ModalWindowType.ModalAvatarIconPicker).IsShowing);

            Do("call UI UIButtonManager._ShowModalWindow UI/Windows/Backgrounds");
            var slots = Program.Find("UI/Windows/Backgrounds").GetComponent<BackgroundModalWindowView>().imgBackgrounds;
            // For each of the first three background images, the sibling at index 1 under its
            // parent is active only for the third.
            Assert.Equal(new[] { false, false, true }, slots.Take(3).Select(s => s.transform.parent.GetChild(1).gameObject.activeSelf));
            // Index 1 selects background_1, posted as the second selection.
            Do("call UI/Windows/Backgrounds BackgroundModalWindowView.SelectBackground 1");
            Assert.Equal(new[] { "avatar_004", "background_1" }, selected);
        }

        [Fact]
        public void TheFullVersionIsBoughtOnlyWhenTheStoreSaysSoAndNoCodeUnlocksIt()
        {
            Program.Start();
            const string dialog = "UI/Windows/PurchaseDialog";
            // The finally block clears the purchased product and the unlocked flag even when an
            // assert fails, so later tests start with the full version locked.
            try
            {
                // The product has not been marked as purchased yet, so TryPurchase ends in the
                // failure message and the content stays locked.
                Do("call UI UIButtonManager._ShowModalWindow " + dialog, "call " + dialog + " GetFullVersionModalWindow.TryPurchase", "wait 0.5");
                Assert.Equal(Translate.GetTranslate("PURCHASE_FAILED"), Information.text.text);
                Assert.False(GameOptions.IsFreemiumContentUnlocked);

                // From here the store reports "unlock_full_version" as purchased.
                UM_InAppPurchaseManager.SetPurchasedForTest("unlock_full_version");
                Do("call UI UIButtonManager._ShowModalWindow " + dialog, "call " + dialog + " GetFullVersionModalWindow.TryPurchase", "wait 0.5");
                Assert.Equal(Translate.GetTranslate("PURCHASE_SUCCESSFUL"), Information.text.text);
                Assert.True(GameOptions.IsFreemiumContentUnlocked);

                // A wrong code is refused and locks the full version.
                Do("call UI UIButtonManager._ShowModalWindow " + dialog, "type " + dialog + "/Code ABCD-1234", "call " + dialog + " GetFullVersionModalWindow.ProcessCode");
                // The typed code is refused with the same message a failed purchase shows.
                Assert.Equal(Translate.GetTranslate("PURCHASE_FAILED"), Information.text.text);
                // Options are loaded again so the assert reads the stored value, not only the flag
                // in memory.
                GameOptions.Load();
                Assert.False(GameOptions.IsFreemiumContentUnlocked);
            }
            finally
            {
                UM_InAppPurchaseManager.SetPurchasedForTest("unlock_full_version", false);
                GameOptions.IsFreemiumContentUnlocked = false;
            }
        }

        [Fact]
        public void EachRewardAdStepEndsInOneResult()
        {
            Program.Start();
            var results = new List<bool>();
            // Each ad step posts one bool; the list keeps them in order for the asserts that
            // follow.
            MessageKit<bool>.addObserver(MessageTypes.RewardAdsActionPerformed, results.Add);
            try
            {
                foreach (var outcome in new[] { ShowResult.Finished, ShowResult.Skipped, ShowResult.Failed })
                {
                    // Each pass sets the ad result before asking for the ad, so the three passes
                    // give Finished, Skipped and Failed in turn.
                    Advertisement.ResultForTest = outcome;
                    AccessConfiguration.ShowAddToProceed();
                    Do("wait 0.1");
                    // Skipped asks to try again and Failed reports a connection problem; Finished
                    // shows no message that is checked.
                    if (outcome != ShowResult.Finished)
                    {
                        Assert.Equal(Translate.GetTranslate(outcome == ShowResult.Skipped ? "CONFIRUMATION_BUTTON_TRYAGAIN" : "UNABLE_CONNECT_SERVER"), Information.text.text);
                    }
                }
                // One result per pass: only the Finished ad gives true.
                Assert.Equal(new[] { true, false, false }, results);

                // With the full version there is no ad to watch: the answer comes at once.
                GameOptions.IsFreemiumContentUnlocked = true;
                // No wait follows: the true result is posted during the call itself.
                AccessConfiguration.ShowAddToProceed();
                Assert.Equal(new[] { true, false, false, true }, results);
            }
            finally
            {
                // The ad result and the unlocked flag go back to their defaults before the second
                // process is started.
                Advertisement.ResultForTest = ShowResult.Finished;
                GameOptions.IsFreemiumContentUnlocked = false;
            }

            // Removed ads stay removed: the next start of the program, with the same data folder,
            // shows no banner in a local game.
            Do("call UI MainWindowView.DisableAds");
            // A second process runs the same test assembly under dotnet, with stdin and stdout
            // redirected so commands can be written in and the log read back.
            var start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
            using (var next = Process.Start(start))
            {
                // Commands are separated by newlines; the final quit lets the process exit so
                // ReadToEnd can return.
                next.StandardInput.Write("call UI MainWindowView.SwitchToPlayerSelect\ncall UI/Panels/PlayersSelect PlayerSelectView.StartGame\nwait 3\nquit\n");
                // The output is read to its end before WaitForExit, so a full output buffer cannot
                // block the child while the test waits on it.
                var output = next.StandardOutput.ReadToEnd();
                next.WaitForExit();
                Assert.Contains("Game was initalized", output);
                Assert.DoesNotContain("Show banners", output);
            }
        }
    }
}
