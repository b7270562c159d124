/*
 * Store screen built from a PlayFab catalog that arrives by message; each catalog reply reveals
 * the store button and is kept for later. ShowItems swaps the category buttons for a grid of shop
 * elements of one item class. Back either returns to the buttons, destroying those elements, or
 * leaves for the main menu.
 */
using Prime31.MessageKit;

using UnityEngine;
using UnityEngine.UI;

using PlayFab.ClientModels;

public class StorePanelView : PanelView
{
    public GameObject btnStore;

    public GameObject buttonsGrid;
    public GameObject contentsGrid;
    public GameObject shopElementPrefab;

	private GetCatalogItemsResult items;

	public PanelView mainMenuPanel;

	public UIButtonManager btnManager;

	protected override void Awake()
	{

	}


	// Use this for initialization
	void Start () 
	{
		// Awake is empty above, so registration with UIManager through the base happens here, at
		// Start.
		base.Awake();

		MessageKit<GetCatalogItemsResult>.addObserver(MessageTypes.OnGetCatalogItems, OnGetCatalogItems);
	}

    void OnGetCatalogItems(GetCatalogItemsResult result)
    {
        btnStore.SetActive(true);
		items = result;
    }

    public void ShowItems(string category)
    {
		buttonsGrid.SetActive(false);
		contentsGrid.SetActive(true);

		// items is set only by OnGetCatalogItems, so this needs a catalog to have arrived.
		foreach(CatalogItem i in items.Catalog)
		{
			if (i.ItemClass == category)
			{
				InitialiseShopElement(i);
			}
		}
	}

    void InitialiseShopElement(CatalogItem i)
    {
		RectTransform thing = Instantiate(shopElementPrefab).GetComponent<RectTransform>();

		thing.SetParent(contentsGrid.transform);

		thing.transform.localScale = Vector3.one;

        StartCoroutine(SetElementImage(thing.GetChild(1).GetComponent<Image>(), i.ItemImageUrl));

		// get the item's title
		thing.GetChild(2).GetComponent<Text>().text = i.DisplayName;

		// get the price for the item
		thing.GetChild(3).GetComponent<Text>().text = i.VirtualCurrencyPrices["GC"] + " Galactic Credits";
    }

    System.Collections.IEnumerator SetElementImage(Image i, string url)
    {
		Debug.LogError(url);
		yield break;
    }

    public void Back()
	{
		if(contentsGrid.activeSelf)
		{
			contentsGrid.SetActive(false);
			ClearContents();
			buttonsGrid.SetActive(true);
		}
		else
		{
			btnManager._SwitchPanelTo(mainMenuPanel);
		}
	}

    void ClearContents()
	{
        for (int i = contentsGrid.transform.childCount-1; i >= 0; i--)
			Destroy(contentsGrid.transform.GetChild(i).gameObject);
	}
}
