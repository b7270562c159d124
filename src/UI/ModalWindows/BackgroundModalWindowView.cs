/*
 * A modal window listing board backgrounds from the add-on manager, with unowned ones locked. Show
 * maps each slot index to an item id, in the order the items are found, then unlocks slots whose
 * ids are in the economy inventory. SelectBackground saves the chosen index and posts that slot's
 * item id. Once the add-on manager has fetched the inventory, each owned background item is
 * fetched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Prime31.MessageKit;

namespace UI.ModalWindows
{
    public class BackgroundModalWindowView : ModalWindowView, IConfirmation
    {
        public SpriteRenderer rend;
        public Image[] imgBackgrounds;
        /// <summary>
        /// Maps slot index to add-on item id; it is rebuilt on every Show, and SelectBackground
        /// looks ids up here.
        /// </summary>
        public Dictionary<int, string> imageIds;

        /// <summary>
        /// Select background on board
        /// </summary>
        /// <param name="id"></param>
        public void SelectBackground(int id)
        {
            // Nothing is saved or posted unless the options load succeeds. The value saved is the
            // slot index as text; the value posted is the item id.
            if (GameOptions.Load())
            {
                GameOptions.SetActiveBackgroundId(id.ToString());
                GameOptions.Save();

                MessageKit<string>.post(MessageTypes.OnBackgroundSelected, imageIds[id]);
            }
        }

        protected override void Start()
        {
            base.Start();

            //Load backgrounds 
            MessageKit.addObserver(MessageTypes.OnAddonManagerFinishedFetchingInventory, OnAddonManagarInitialised);
        }

        public void ShowConfirmationWindow()
        {
            var confirmation =
                Singleton<UIManager>.Instance._GetModalWindow(ModalWindowType.Confirmation) as
                    ConfirmationModalWindowView;
            confirmation.Show(this, "Video Ad Reward", "Watch video ad and collect new background as a reward!", "Yes",
                "No");
        }

        public override void Show()
        {
            base.Show();
            imageIds = new Dictionary<int, string>();
            var counter = 0;
            // imgBackgrounds needs at least as many entries as there are background items. Slot 0
            // is left open; every other slot starts locked, with the child at index 1 of its
            // parent shown and its Button disabled.
            foreach (var item in
                Singleton<AddonManager>.Instance.Items.FindAll(a => a.Type == AddonType.Background))
            {
                imageIds.Add(counter, item.Id);
                imgBackgrounds[counter].sprite = item.IconSprite;
                if (counter != 0)
                {
                    imgBackgrounds[counter].transform.parent.GetChild(1).gameObject.SetActive(true);
                    imgBackgrounds[counter].transform.parent.gameObject.GetComponent<Button>().enabled = false;
                }

                counter++;
            }

            // Without an economy, every slot after 0 stays locked.
            if (GOTNetworkManager.Economy != null)
            {
                var currentItems =
                    GOTNetworkManager.Economy.Inventory.Inventory.
                        FindAll(a => a.ItemClass == "backgrounds").Select(a => a.ItemId).ToList();
                // The id background_0 is counted as owned.
                currentItems.Add("background_0");

                foreach (var imgBackground in imageIds)  
                {
                    // Slot 0 is skipped because it was left open above.
                    if (imgBackground.Key == 0)
                        continue;
                    

                    if (currentItems.Contains(imgBackground.Value))
                    {
                        imgBackgrounds[imgBackground.Key].transform.parent.gameObject.GetComponent<Button>().enabled =
                            true;
                        imgBackgrounds[imgBackground.Key].transform.parent.GetChild(1).gameObject.SetActive(false);
                    }
                    else
                    {
                        imgBackgrounds[imgBackground.Key].transform.parent.gameObject.GetComponent<Button>().enabled =
                            false;
                        imgBackgrounds[imgBackground.Key].transform.parent.GetChild(1).gameObject.SetActive(true);
                    }
                }
            }
            
        }

        public void PlayerConfirmed()
        {
        }

        public void PlayerCanceled()
        {

        }

        private void OnAddonManagarInitialised()
        {
            // Any exception while reading the inventory or fetching is swallowed, which leaves the
            // remaining items unfetched.
            try
            {
                var inventoryItems = GOTNetworkManager.Economy.Inventory.Inventory
                    .FindAll(a => a.ItemClass == "backgrounds").Select(a => a.ItemId).ToList();
                foreach (var itemId in inventoryItems)
                {
                    Singleton<AddonManager>.Instance.FetchItem(itemId, false, false, true);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
