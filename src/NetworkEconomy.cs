/*
 * Keeps the player's PlayFab inventory and the item catalog, and tells the rest of the game
 * through MessageKit when either changes. The constructor starts both downloads, and the results
 * land in Inventory and the static Catalog, which stay null until the replies arrive. Coupon
 * redemption, currency grants and purchases each refresh the inventory on success, so
 * OnGetUserInventory posts again after them. Depending on the call, errors go either to this
 * class's own OnPlayFabError or to GOTNetworkManager.OnPlayFabError.
 */
using System.Collections.Generic;
using Prime31.MessageKit;
using PlayFab;
using PlayFab.ClientModels;
using Tools;
using UnityEngine;

public class NetworkEconomy
{
    public NetworkEconomy()
    {
        RefreshUserInventory();
        GetCatalogItems(Singleton<GameConfiguration>.Instance.EconomyCatalogId);
    }

    public GetUserInventoryResult Inventory { get; private set; }
    /// <summary>
    /// This is static, so every NetworkEconomy instance shares it, and each constructor call
    /// downloads it again and overwrites the last copy.
    /// </summary>
    public static List<CatalogItem> Catalog { get; private set; }

    /// <summary>
    /// Update Inventory of user. Post message on success.
    /// </summary>
    public void RefreshUserInventory()
    {
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), OnGetUserInventory, OnPlayFabError);
    }

    private void OnGetUserInventory(GetUserInventoryResult result)
    {
        Inventory = result;
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[NetworkEconomy]: Inventory downloaded. User have: " + result.Inventory.Count +
                           " items. GC: " + result.VirtualCurrency["GC"] + " VC: " + result.VirtualCurrency["VC"]);
        }

        MessageKit<GetUserInventoryResult>.post(MessageTypes.OnGetUserInventory, Inventory);
    }

    public void ReedemCoupon(string code)
    {
        PlayFabClientAPI.RedeemCoupon(new RedeemCouponRequest
        {
            CatalogVersion = Singleton<GameConfiguration>.Instance.EconomyCatalogId,
            CouponCode = code
        }, ReedemCouponResponse, GOTNetworkManager.OnPlayFabError);
    }

    private void ReedemCouponResponse(RedeemCouponResult result)
    {
        // The refresh is asynchronous, so listeners get the granted items here before the updated
        // inventory message arrives.
        RefreshUserInventory();
        MessageKit<List<ItemInstance>>.post(MessageTypes.OnRedeemCoupon, result.GrantedItems);
    }
    /// <summary>
    /// Adds virtual currency to the user and refreshes the inventory.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void AddVirtualCurrency(string key, int value)
    {
        PlayFabClientAPI.AddUserVirtualCurrency(new AddUserVirtualCurrencyRequest
        {
            Amount = value,
            VirtualCurrency = key
        }, OnUserAddedVirtualCurrency, GOTNetworkManager.OnPlayFabError);
    }

    /// <summary>
    /// The returned balance is not read; a fresh inventory fetch reports the new totals through
    /// OnGetUserInventory.
    /// </summary>
    private void OnUserAddedVirtualCurrency(ModifyUserVirtualCurrencyResult result)
    {
        RefreshUserInventory();
    }

    public void PurchaseItem(string itemId, string virtualCurrency, int price, string catalogVersion)
    {
        PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest { ItemId = itemId,
            VirtualCurrency = virtualCurrency, Price = price, CatalogVersion = catalogVersion },
            OnPurchaseItemCompleted, OnPlayFabError);
    }

    private void OnPurchaseItemCompleted(PurchaseItemResult result)
    {
        RefreshUserInventory();
        MessageKit<List<ItemInstance>>.post(MessageTypes.OnPurchaseItem, result.Items);
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[NetworkEconomy]: Player successfull buy " + result.Items.Count + " items");
        }
    }

    public static void GetCatalogItems(string catalogVersion)
    {
        PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest
        {
            CatalogVersion = catalogVersion
        }, OnGetCatalogItem, OnPlayFabError);
    }

    private static void OnGetCatalogItem(GetCatalogItemsResult result)
    {
        // Catalog is replaced on each reply, so it holds whichever requested catalog version
        // answered last.
        Catalog = result.Catalog;
        MessageKit<GetCatalogItemsResult>.post(MessageTypes.OnGetCatalogItems, result);
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[NetworkEconomy]: CatalogItems downloaded. Items in catalog: " + result.Catalog.Count);
        }
    }

    private static void OnPlayFabError(PlayFabError error)
    {
        // The error is posted before the log line, so listeners see it in every build; only the
        // log is limited to debug builds.
        MessageKit<PlayFabError>.post(MessageTypes.OnPlayFabError, error);
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[NetworEconomy]: PlayFabError: " + error);
        }
    }
}
