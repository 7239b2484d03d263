using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The store panel that StoreManager shows over the current menu.
		/// </summary>
		static void BuildStore(GameObject go)
		{
			Add<UIPanel>(go);
			StoreManager store = Add<StoreManager>(go);
			store.DebugButton = new GameObject[0];
			store.Shop = Child(go, "Shop");
			store.CoinDoublerBtn = Button(store.Shop, "CoinDoubler", null, string.Empty).GetComponent<UIButton>();
			Button(store.Shop, "Back", store, "ClickBack");
			Fill(store);
		}

		/// <summary>
		/// A buy box for one store item: its title, description, owned count, price and buy button.
		/// </summary>
		static ShopItemButton BuildShopItemButton(GameObject go, StoreData.StoreItemEnum item)
		{
			ShopItemButton shopItem = Add<ShopItemButton>(go);
			shopItem.ShopItemName = item;
			shopItem.Title = Label(go, "Title", string.Empty);
			shopItem.Description = Label(go, "Description", string.Empty);
			shopItem.Quantity = Label(go, "Quantity", string.Empty);
			shopItem.Price = Label(go, "Price", string.Empty);
			shopItem.Icon = Add<UISprite>(Child(go, "Icon"));
			shopItem.Coin = Child(go, "Coin");
			shopItem.BuyButton = Button(go, "Buy", shopItem, "OnClickBuy");
			return shopItem;
		}

		static CarrouselGroup BuildCostumeCarrousel(GameObject go, ItemSelectMenu menu)
		{
			CarrouselGroup carrousel = Add<CarrouselGroup>(go);
			carrousel.GUICamera = UICamera;
			carrousel.AllButton = new CarrouselGroup.ButtonInfo[0];
			return carrousel;
		}
	}
}
