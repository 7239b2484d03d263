using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The store panel that StoreManager shows over the current menu: the power-up upgrades, the
		/// costumes, the boosts and the coin packs, each button made by the store's groups from a
		/// template.
		/// </summary>
		static void BuildStore(GameObject go)
		{
			Add<UIPanel>(go);
			StoreManager store = Add<StoreManager>(go);
			store.Shop = Child(go, "Shop");
			// The store's debug buttons, which its Awake hides.
			store.DebugButton = new GameObject[] { Button(store.Shop, "FreeCoins", store, "ClickDebugFreeCoin") };
			Add<Dubloons>(Label(store.Shop, "Coins", string.Empty).gameObject);
			GameObject scroll = store.ScrollPanelObject = Child(store.Shop, "Scroll");

			// The upgrade tapped is bought by a ShopItemButton that takes its name from the group.
			// Nothing reads PowerUp_ShootEmUp, and the tutorials know six upgrades: Pogo and Lock1-5.
			UpgradeGroup upgrades = Add<UpgradeGroup>(Child(scroll, "PowerUps"));
			upgrades.TemplateButton = BuildUpgradeTemplate(5);
			upgrades.TemplateButtonSingle = BuildUpgradeTemplate(1);
			List<UpgradeGroup.UpgradeInfo> powerUps = new List<UpgradeGroup.UpgradeInfo>();
			int locks = 0;
			foreach (string item in StoreItems("PowerUp"))
			{
				if (item != "PowerUp_ShootEmUp")
				{
					UpgradeGroup.UpgradeInfo info = new UpgradeGroup.UpgradeInfo();
					info.ItemTypeEnum = item;
					info.TutorialKey = item == "Powerup_PogoStick" ? "Pogo" : "Lock" + ++locks;
					powerUps.Add(info);
				}
			}
			upgrades.AllUpgrade = powerUps.ToArray();
			upgrades.ScrollMenu = true;
			upgrades.target = Child(scroll, "UpgradeBuy");
			upgrades.functionName = "OnClickBuyUpgrade";
			// Its Start reads the catalogue entry of its item, so it starts on one.
			Add<ShopItemButton>(upgrades.target).ShopItemName = StoreData.StoreItemEnum.PowerUp_Taxi;

			GameObject costumes = Child(scroll, "Costumes");
			ShopItemButton costume = BuildShopItemButton(Child(scroll, "Costume"), StoreData.StoreItemEnum.Costume_Default, "Owned", "BuyCostume");
			Key(costume.BuyButton, "Shop_Costume");
			BuildCostumeCarrousel(costumes, costume, null);

			IconButtonReq iconTemplate = BuildIconTemplate("Item");
			foreach (string item in StoreItems("Consumable"))
			{
				BuildShopBox(scroll, item, "Shop_" + item.Substring("Consumable_".Length), iconTemplate, false);
			}

			// Coin packs are sold for real money; their buttons need the billing service. The _D1/_D2
			// entries of the catalogue are larger packs that nothing in the code offers.
			GameObject coins = Child(scroll, "CoinPacks");
			string[] packs = { "CoinBundle_BagOfCoin", "CoinBundle_SackOfCoin", "CoinBundle_BoxOfCoin", "CoinBundle_ChestOfCoin", "CoinBundle_PirateBooty" };
			for (int i = 0; i < packs.Length; ++i)
			{
				BuildShopBox(coins, packs[i], i < 4 ? "Shop_Coins" + (i + 1) : "Shop_PirateBooty", iconTemplate, true);
			}
			ActivateItemOnConnect onConnect = Add<ActivateItemOnConnect>(Child(coins, "OnConnect"));
			onConnect.NeedConnection = Child(onConnect.gameObject, "Sellable");
			ShopItemButton doubler = BuildShopItemButton(Child(onConnect.NeedConnection, "CoinDoubler"), StoreData.StoreItemEnum.CoinBundle_CoinDoubler, null, "CoinDoubler");
			store.CoinDoublerBtn = Key(doubler.BuyButton, "Shop_CoinDoubler").GetComponent<UIButton>();
			Button(onConnect.NeedConnection, "Restore", store, "RestorePurchases");
			Button(onConnect.NeedConnection, "Claim", store, "OnClickClaim");

			Key(Button(store.Shop, "Back", store, "ClickBack"), "StoreBack");
			Fill(store);
			Key(Root.transform.Find("UI/Menus/ItemSelect/BuyCoins").gameObject, "CoinBuy").GetComponent<UIButtonMessage>().target = go;
		}

		/// <summary>
		/// The ItemTypeEnum names of one category of the catalogue.
		/// </summary>
		static List<string> StoreItems(string category)
		{
			List<string> items = new List<string>();
			foreach (StoreData.StoreItemDataCategory group in Resources.Load<StoreData>("StoreData").StoreItemDatabase)
			{
				if (group.Category == category)
				{
					foreach (StoreData.StoreItemData item in group.StoreItem)
					{
						items.Add(item.ItemTypeEnum);
					}
				}
			}
			return items;
		}

		/// <summary>
		/// A buy box for one store item: its description, quantity (under quantityName, if any),
		/// price and, when buyName is given, its title and buy button.
		/// </summary>
		static ShopItemButton BuildShopItemButton(GameObject go, StoreData.StoreItemEnum item, string quantityName, string buyName)
		{
			ShopItemButton shopItem = Add<ShopItemButton>(go);
			shopItem.ShopItemName = item;
			if (buyName != null)
			{
				shopItem.Title = Label(go, "Title", string.Empty);
			}
			shopItem.Description = Label(go, "Description", string.Empty);
			if (quantityName != null)
			{
				shopItem.Quantity = Label(go, quantityName, string.Empty);
			}
			shopItem.Price = Label(go, "Price", string.Empty);
			shopItem.Coin = Child(go, "Coin");
			if (buyName != null)
			{
				shopItem.BuyButton = Button(go, buyName, shopItem, "OnClickBuy");
			}
			return shopItem;
		}

		/// <summary>
		/// A buy box whose button is made by an IconButtonGroup of one item, which sends its click
		/// to the box.
		/// </summary>
		static void BuildShopBox(GameObject parent, string item, string tutorialKey, IconButtonReq template, bool needsServer)
		{
			GameObject box = Child(parent, item);
			IconButtonGroup group = Add<IconButtonGroup>(Child(box, "Button"));
			group.TemplateButton = template;
			IconButtonGroup.ButtonInfo info = new IconButtonGroup.ButtonInfo();
			info.ItemTypeEnum = item;
			info.TutorialKey = tutorialKey;
			info.BoolData = needsServer;
			group.AllButton = new IconButtonGroup.ButtonInfo[] { info };
			group.target = box;
			group.functionName = "OnClickBuy";
			// A coin pack shows in its quantity the coins it gives.
			BuildShopItemButton(box, (StoreData.StoreItemEnum)System.Enum.Parse(typeof(StoreData.StoreItemEnum), item), needsServer ? "Coins" : "Owned", null);
		}

		/// <summary>
		/// The button template of IconButtonGroup and CarrouselGroup: a title, a background and an
		/// icon.
		/// </summary>
		static IconButtonReq BuildIconTemplate(string name)
		{
			GameObject go = NewPrefab(name);
			Add<BoxCollider>(go);
			Add<UIButton>(go);
			Add<UIButtonMessage>(go);
			Add<TutorialItem>(go);
			IconButtonReq req = Add<IconButtonReq>(go);
			req.Label = Label(go, name, string.Empty);
			Add<SellariaLocalize>(req.Label.gameObject);
			req.Background = Add<UISprite>(Child(go, "Background"));
			req.Sprite = Add<UISprite>(Child(go, "Icon"));
			return req;
		}

		/// <summary>
		/// The template of one power-up in the upgrade list: its title, one mark for each tier
		/// bought, and the buy group with the next tier's cost, which is the button.
		/// </summary>
		static UpgradeItem BuildUpgradeTemplate(int tiers)
		{
			GameObject go = NewPrefab("PowerUp");
			Add<TutorialItem>(go);
			UpgradeItem item = Add<UpgradeItem>(go);
			item.LabelTitle = Label(go, "PowerUp", string.Empty).gameObject;
			Add<SellariaLocalize>(item.LabelTitle);
			item.UpgradeObjectGroup = new GameObject[tiers];
			for (int i = 0; i < tiers; ++i)
			{
				item.UpgradeObjectGroup[i] = Label(go, "Tier", (i + 1).ToString()).gameObject;
			}
			item.BuyGroup = Button(go, "Upgrade", null, null);
			item.CostLabel = Label(item.BuyGroup, "Cost", string.Empty);
			return item;
		}

		/// <summary>
		/// The costumes of the catalogue in a carrousel; the one in front goes to the buy box and,
		/// in the item select, to the menu, which puts it on when it is owned.
		/// </summary>
		static CarrouselGroup BuildCostumeCarrousel(GameObject go, ShopItemButton box, ItemSelectMenu menu)
		{
			CarrouselGroup carrousel = Add<CarrouselGroup>(go);
			carrousel.GUICamera = UICamera;
			carrousel.TemplateButton = BuildIconTemplate("Costume");
			carrousel.SendScrollMenu = true;
			List<CarrouselGroup.ButtonInfo> costumes = new List<CarrouselGroup.ButtonInfo>();
			foreach (string item in StoreItems("Costume"))
			{
				CarrouselGroup.ButtonInfo info = new CarrouselGroup.ButtonInfo();
				info.ItemTypeEnum = item;
				costumes.Add(info);
			}
			carrousel.AllButton = costumes.ToArray();
			if (menu != null)
			{
				carrousel.Targets.Add(CallBack(menu.gameObject, "OnCostumeChanged"));
			}
			carrousel.Targets.Add(CallBack(box.gameObject, "OnUpdateItem"));
			return carrousel;
		}

		static CarrouselGroup.CallBackMessage CallBack(GameObject target, string function)
		{
			CarrouselGroup.CallBackMessage message = new CarrouselGroup.CallBackMessage();
			message.Target = target;
			message.Function = function;
			return message;
		}

		/// <summary>
		/// ", in the X costume" when the hero's snout comes from the costume folder of X, where
		/// Bob.LoadCostume looks it up (blank art: the costume is told by the asset loaded); nothing
		/// for the default one.
		/// </summary>
		public static string CostumeShown(Bob bob)
		{
			Sprite shown = bob.SnoutRenderer.sprite;
			foreach (string costume in System.Enum.GetNames(typeof(Bob.Costumes)))
			{
				if (costume == Bob.Costumes.Default.ToString())
				{
					continue;
				}
				if (shown != null && shown == Resources.Load<Sprite>("Costumes/" + costume + "/" + shown.name))
				{
					return ", in the " + costume + " costume";
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// The name a player taps a button by. The store's groups make their buttons as copies of
		/// one template, which all carry its name; as the popup names its buttons by their text, a
		/// button of such a copy goes by the copy's title.
		/// </summary>
		public static string ButtonName(GameObject button)
		{
			for (Transform t = button.transform; t != null; t = t.parent)
			{
				if (t.GetComponent<IconButtonReq>() != null || t.GetComponent<UpgradeItem>() != null)
				{
					UILabel title = t.GetComponentInChildren<UILabel>();
					return title != null && !string.IsNullOrEmpty(title.text) ? title.text : button.name;
				}
			}
			return button.name;
		}
	}
}
