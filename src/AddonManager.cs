/*
 * Loads the sprites for avatar and background addons, caching the downloaded files under
 * Application.persistentDataPath. A catalog-items message starts RecieveUrls, which asks PlayFab
 * for a download URL for each file not yet cached, one request at a time, and stores it in
 * ContentUrl under the item id plus "Icon", "Mini" or "Full". It then starts FetchCatalogItems,
 * which loads every catalog icon, and that in turn starts FetchInventoryItems, which also loads
 * the mini and full images of owned backgrounds. FetchItemAsync loads a single item and posts it,
 * and OnItemFetched adds new items to Items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GameAnalyticsSDK;
using MiniJSON;
using PlayFab;
using PlayFab.ClientModels;
using Prime31.MessageKit;
using Tools;
using Catalog = PlayFab.ClientModels.CatalogItem;
using System.Linq;
 
[Serializable]
public class AddonItem
{
    public string Id;
    public AddonType Type;
    public Sprite FullSprite, MiniSprite, IconSprite;
    public bool FetchOnStart;
    public bool IsDefault;
}

public class AddonManager : Singleton<AddonManager>
{
    public List<AddonItem> Items;

    public Sprite[] emissaryBackground;
    public Sprite[] emissaryForeground;
    public Sprite[] emissaryIcon;

    Coroutine _fetchCoroutine;

    /// <summary>
    /// Download URLs keyed by item id plus "Icon", "Mini" or "Full"; a key whose value is null
    /// marks a request PlayFab refused.
    /// </summary>
    Dictionary<string, string> ContentUrl;

    private void Awake()
    {
        ContentUrl = new Dictionary<string, string>();
    }

    /// <summary>
    /// Removes the two observers added in OnEnable, so a disabled manager ignores catalog and fetch
    /// messages.
    /// </summary>
    void OnDisable()
    {
        MessageKit<GetCatalogItemsResult>.removeObserver(MessageTypes.OnGetCatalogItems, OnGetCatalogItems);
        MessageKit<AddonItem>.removeObserver(MessageTypes.OnAddonManagerItemFetched, OnItemFetched);
    }

    void OnEnable()
    {
        MessageKit<GetCatalogItemsResult>.addObserver(MessageTypes.OnGetCatalogItems, OnGetCatalogItems);
        MessageKit<AddonItem>.addObserver(MessageTypes.OnAddonManagerItemFetched, OnItemFetched);
    }

    void OnItemFetched(AddonItem item)
    {
        // AddonItem declares no equality of its own, so this compares references: an item that
        // FetchItemAsync found in Items is already there and is skipped, while one it created is
        // added.
        if (!Items.Exists(i => i == item))
            Items.Add(item);
    }

    void OnGetCatalogItems(GetCatalogItemsResult result)
    {

        // The URL lookup waits on PlayFab across frames, so it runs as a coroutine rather than
        // inside the message handler.
        StartCoroutine(RecieveUrls(result));

    }

    IEnumerator RecieveUrls(GetCatalogItemsResult result)
    {
        for (int i = 0; i < result.Catalog.Count; i++)
        {
            var item = result.Catalog[i];
            // CustomData is JSON whose keys give both the PlayFab content keys (iconFile,
            // miniFile, fullFile) and the local file names (iconFilename, miniFilename,
            // fullFilename).
            var attributes = Json.Deserialize(item.CustomData) as Dictionary<string, object>;

            // Avatars need only an icon URL, while backgrounds below need icon, mini and full;
            // items of any other class get no URLs.
            if (item.ItemClass.Equals("avatars"))
            {

                string iconFile = attributes["iconFile"].ToString();

                string path = Application.persistentDataPath + "/" + attributes["iconFilename"];

                // A cached icon means no URL is needed, so the avatar is skipped without a
                // request.
                if (File.Exists(path))
                {
                    continue;
                }
                else
                {
                    PlayFabClientAPI.GetContentDownloadUrl(new GetContentDownloadUrlRequest() { Key = iconFile },
                    urlResult =>
                    {
                        ContentUrl[item.ItemId + "Icon"] = urlResult.URL;
                    },
                    OnUrlRefused(item.ItemId + "Icon"));

                    // Waits one frame at a time until either callback has added the key. The next
                    // request is sent only after this one has answered.
                    while (!ContentUrl.ContainsKey(item.ItemId + "Icon"))
                    {
                        yield return null;
                    }

                }
            }

            else if (item.ItemClass.Equals("backgrounds"))
            {
                string icon = attributes["iconFile"].ToString();
                string miniFile = attributes["miniFile"].ToString();
                string fullFile = attributes["fullFile"].ToString();

                string path = Application.persistentDataPath + "/" + attributes["iconFilename"];



                // Each of the three files is checked and requested on its own, so a background
                // with only its icon cached still gets mini and full URLs.
                if (!File.Exists(path))
                {
                    PlayFabClientAPI.GetContentDownloadUrl(new GetContentDownloadUrlRequest() { Key = icon },
                     urlResult =>
                     {
                         ContentUrl[item.ItemId + "Icon"] = urlResult.URL;
                     },
                     OnUrlRefused(item.ItemId + "Icon"));



                    while (!ContentUrl.ContainsKey(item.ItemId + "Icon"))
                    {
                        yield return null;
                    }

                }





                path = Application.persistentDataPath + "/" + attributes["miniFilename"];

                if (!File.Exists(path))
                {
                    PlayFabClientAPI.GetContentDownloadUrl(new GetContentDownloadUrlRequest() { Key = miniFile },
                    urlResult =>
                    {
                        ContentUrl[item.ItemId + "Mini"] = urlResult.URL;
                    },
                    OnUrlRefused(item.ItemId + "Mini"));

                    while (!ContentUrl.ContainsKey(item.ItemId + "Mini"))
                    {
                        yield return null;
                    }
                }


                path = Application.persistentDataPath + "/" + attributes["fullFilename"];

                if (!File.Exists(path))
                {

                    PlayFabClientAPI.GetContentDownloadUrl(new GetContentDownloadUrlRequest() { Key = fullFile },
                    urlResult =>
                    {
                        ContentUrl[item.ItemId + "Full"] = urlResult.URL;
                    },
                    OnUrlRefused(item.ItemId + "Full"));

                    while (!ContentUrl.ContainsKey(item.ItemId + "Full"))
                    {
                        yield return null;
                    }
                }
            }
        }

        // Started by name, so the string must match the method; it begins only after every URL
        // request above has been answered.
        StartCoroutine("FetchCatalogItems");
    }

    /// <summary>
    /// A refused URL is recorded as missing under its key, so the wait for it ends.
    /// </summary>
    Action<PlayFabError> OnUrlRefused(string key)
    {
        return error =>
        {
            ContentUrl[key] = null;
            GOTNetworkManager.OnPlayFabError(error);
        };
    }

    IEnumerator FetchCatalogItems()
    {
        MessageKit.post(MessageTypes.OnAddonManagerStartFetchingCatalog);
        // Icons are loaded for every catalog background and avatar, one item after another because
        // each fetch is yielded on; items of other classes are skipped.
        foreach (var item in NetworkEconomy.Catalog)
        {
            if (item.ItemClass.Equals("backgrounds"))
            {
                GoTrianLog.Log("[AddonManager]: Start Fetching Background");
                yield return StartCoroutine(FetchItemAsync(item.ItemId, true, false, false));
            }
            else if (item.ItemClass.Equals("avatars"))
            {
                GoTrianLog.Log("[AddonManager]: Start Fetching Avatars");
                yield return StartCoroutine(FetchItemAsync(item.ItemId, true, false, false));

            }

        }

        MessageKit.post(MessageTypes.OnAddonManagerFinishedFetchingCatalog);

        // Inventory loading starts only once the catalog pass has finished.
        StartCoroutine("FetchInventoryItems");
    }

    IEnumerator FetchInventoryItems()
    {

        MessageKit.post(MessageTypes.OnAddonManagerStartFetchingInventory);

        // Polls once per frame until both the economy and its inventory exist, so this pass can
        // start before they are loaded.
        while (GOTNetworkManager.Economy == null || GOTNetworkManager.Economy.Inventory == null)
        {
            yield return null;
        }

        foreach (var item in GOTNetworkManager.Economy.Inventory.Inventory)
        {
            if (item.ItemClass.Equals("backgrounds"))
            {
                // Owned backgrounds get mini and full images as well as the icon. FetchItemAsync
                // skips any sprite already set, so an icon the catalog pass already loaded on the
                // same item object is not loaded again.
                yield return StartCoroutine(FetchItemAsync(item.ItemId, true, true, true));
            }
            else if (item.ItemClass.Equals("avatars"))
            {
                yield return StartCoroutine(FetchItemAsync(item.ItemId, true, false, false));
            }
        }

        MessageKit.post(MessageTypes.OnAddonManagerFinishedFetchingInventory);
    }

    public string GetDefaultAvatarId()
    {
        return "avatar_6";
    }

    public string GetDefaultBackgroundId()
    {
        return "background_0";
    }

    public Sprite GetFriendAvatarByPlayFabId(string playFabId)
    {

        FriendInfo friend = GOTNetworkManager.PlayerAccount.Friends.FirstOrDefault(x => x.FriendPlayFabId.Equals(playFabId));
        // An AvatarId below 1, such as 0, gives the default avatar here, even though
        // GetAvatarByAvatarId would turn "0" into "avatar_0". A friend with AvatarId 3 becomes "3"
        // and then "avatar_3".
        if (friend == null || friend.AvatarId < 1)
        {
            return AddonManager.Instance.Items.Find(itm => itm.Id == GetDefaultAvatarId()).IconSprite;
        }
        else
        {
            // An avatar not loaded falls back to the default one.
            return GetAvatarByAvatarId(friend.AvatarId.ToString());
        }
    }

    public Sprite GetAvatarByAvatarId(string id)
    {
        string fullId;

        int number;
        // Numeric ids are expanded: "4" gives "avatar_4" and "-1" gives the default id, while a
        // non-numeric id such as "avatar_4" is used as written.
        if (int.TryParse(id, out number))
        {
            if (number < 0)
            {
                fullId = GetDefaultAvatarId();
            }
            else
            {
                fullId = "avatar_" + number;
            }
        }
        else
        {
            fullId = id;
        }

        // An unknown id falls back to the default avatar, and null is returned only when that
        // default is missing from Items too.
        AddonItem item = Items.Find(x => x.Id == fullId);
        if (item == null)
        {
            item = Items.Find(x => x.Id == GetDefaultAvatarId());
        }
        return item == null ? null : item.IconSprite;
    }

    public void FetchItem(string id, bool iconSprite, bool miniSprie, bool fullSprite)
    {
        // Starts the fetch and returns at once; callers learn that it finished through the
        // OnAddonManagerItemFetched message.
        StartCoroutine(FetchItemAsync(id, iconSprite, miniSprie, fullSprite));
    }

    IEnumerator FetchItemAsync(string id, bool iconSprite, bool miniSprie, bool fullSprite)
    {
        // Reuses the entry already in Items, so sprites loaded earlier are kept and skipped;
        // otherwise a new item is built, which OnItemFetched adds once it is posted.
        var item = Items.Find(i => i.Id == id) ?? new AddonItem();

        item.Id = id;
        // Any id containing "background" is treated as a background, and every other id as an
        // avatar.
        item.Type = id.Contains("background") ? AddonType.Background : AddonType.Avatar;

        var customData = string.Empty;
        PlayFab.ClientModels.CatalogItem el = NetworkEconomy.Catalog.Find(i => i.ItemId == item.Id);
        if (el != null)
        {
            customData = el.CustomData;
        }
        else
        {
            // Without a catalog entry there are no files to fetch.
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "Server element missing: " + item.Id);
            // Ends without posting OnAddonManagerItemFetched, so no item is added for this id.
            yield break;
        }

        var attributes = Json.Deserialize(customData) as Dictionary<string, object>;

        WWW www;
        if (iconSprite && item.IconSprite == null)
        {
            string path = Application.persistentDataPath + "/" + id + "_icon.png";

            string debug = File.Exists(path) ?
                "[AddonManager]: Local full: " + attributes["iconFilename"] :
                "[AddonManager]: Fetching full: " + attributes["iconFilename"];

            if (Debug.isDebugBuild)
                GoTrianLog.Log(debug);

            www = File.Exists(path) ? new WWW("file:///" + path) : new WWW(ContentUrl[id + "Icon"]);
            yield return www;

            // A failed read deletes the cached copy and retries once from the download URL; the
            // second yield waits for that retry.
            if (!string.IsNullOrEmpty(www.error))
            {
                File.Delete(path);

                www = new WWW(ContentUrl[id + "Icon"]);
            }

            yield return www;


            Texture2D texture = www.texture;

            item.IconSprite = Sprite.Create(texture, new Rect(0, 0,
                texture.width, texture.height), new Vector2(texture.width / 2, texture.height / 2));
            item.IconSprite.name = item.Id;

            // The bytes are written under the name from iconFilename, replacing any file already
            // there, even when they were just read from disk.
            SaveToLocal(attributes["iconFilename"].ToString(), www.bytes);
        }

        if (miniSprie && item.MiniSprite == null)
        {

            // Same steps as the icon above, with the "_mini.png" path and the "Mini" URL key.
            string path = Application.persistentDataPath + "/" + id + "_mini.png";

            string debug = File.Exists(path) ?
                "[AddonManager]: Local full: " + attributes["miniFilename"] :
                "[AddonManager]: Fetching full: " + attributes["miniFilename"];

            GoTrianLog.Log(debug);

            www = File.Exists(path) ? new WWW("file:///" + path) : new WWW(ContentUrl[id + "Mini"]);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                File.Delete(path);

                www = new WWW(ContentUrl[id + "Mini"]);
            }

            yield return www;


            Texture2D texture = www.texture;



            item.MiniSprite = Sprite.Create(texture, new Rect(0, 0,
                texture.width, texture.height), new Vector2(texture.width / 2, texture.height / 2));
            item.MiniSprite.name = item.Id;




            SaveToLocal(attributes["miniFilename"].ToString(), www.bytes);
        }

        if (fullSprite && item.FullSprite == null)
        {
            // Same steps again for the full image, whose local path is the id plus ".png" and
            // whose URL key is "Full".
            string pathFull = Application.persistentDataPath + "/" + id + ".png";

            string debug = File.Exists(pathFull) ?
                "[AddonManager]: Local full: " + attributes["fullFilename"] :
                "[AddonManager]: Fetching full: " + attributes["fullFilename"];

            GoTrianLog.Log(debug);

            www = File.Exists(pathFull) ? new WWW("file:///" + pathFull) : new WWW(ContentUrl[id + "Full"]);

            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                File.Delete(pathFull);

                www = new WWW(ContentUrl[id + "Full"]);
            }

            yield return www;


            Texture2D texture = www.texture;

            item.FullSprite = Sprite.Create(texture, new Rect(0, 0,
                texture.width, texture.height), new Vector2(texture.width / 2, texture.height / 2));
            item.FullSprite.name = item.Id;


            SaveToLocal(attributes["fullFilename"].ToString(), www.bytes);
        }




        // Posted whether or not any sprite was loaded, so an item whose sprites were already set
        // still reaches OnItemFetched.
        MessageKit<AddonItem>.post(MessageTypes.OnAddonManagerItemFetched, item);
    }

    void SaveToLocal(string filename, byte[] bytes)
    {
        string localpath = Application.persistentDataPath + "/" + filename;
        // WriteAllBytes creates the file or overwrites an existing one.
        File.WriteAllBytes(localpath, bytes);
    }
}
