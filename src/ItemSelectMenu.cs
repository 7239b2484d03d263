/*
 * Runs the screen shown before play, where the player picks one of three boosts and a costume.
 * Awake builds three arrays that share one index: button, store item and count label. The
 * CurrentIndex setter shrinks the old button, enlarges the new one and points the buy group at the
 * matching item. Close resets the index to -1, so Update selects the first boost again on the next
 * frame the menu runs.
 */
using UnityEngine;
using Splyt;

public class ItemSelectMenu : Menu
{

	public ShopItemButton BoostBuyGroup;

	public GameObject BoostButtonKrabby;
	public GameObject BoostButtonShield;
	public GameObject BoostButtonHeadstart;
	private GameObject[] _boostButtons;
	
	private StoreData.StoreItemEnum[] _boostEnums;
		
	private UILabel[] _boostCountLabels;
	/// <summary>
	/// -1 means no boost is highlighted; the setter skips its tweens for that index.
	/// </summary>
	private int _currentIndex = -1;

	int CurrentIndex
	{
		get { return _currentIndex; }
		set
		{
			// Only a real change tweens, so clicking the highlighted button again leaves its 1.4x
			// scale and the buy group untouched.
			if (value != _currentIndex)
			{
				if (_currentIndex >= 0 && _boostButtons != null)
				{
					TweenScale.Begin(_boostButtons[_currentIndex], 0.2f, Vector3.one);
				}
				
				_currentIndex = value;
				if (_currentIndex >= 0 && _boostButtons != null)
				{
					TweenScale.Begin(_boostButtons[_currentIndex], 0.2f, new Vector3(1.4f, 1.4f, 1.4f));
					// The buy group is given the store item as its enum name string.
					BoostBuyGroup.OnUpdateItem(_boostEnums[_currentIndex].ToString());
				}
			}
		}
	}

	public CarrouselGroup CostumesCarrousel;

	void Awake()
	{
		// The order here must match _boostEnums and the hard-coded indices in Update: index 0, 1
		// and 2 are the same boost in every array.
		_boostButtons = new GameObject[] { BoostButtonKrabby, BoostButtonShield, BoostButtonHeadstart };
			
		_boostEnums = new StoreData.StoreItemEnum[] {
			StoreData.StoreItemEnum.Consumable_KrabbyPatty,
			StoreData.StoreItemEnum.Consumable_Shield,
			StoreData.StoreItemEnum.Consumable_HeadStart
		};
	
		_boostCountLabels = new UILabel[_boostEnums.Length];
		for (int i = 0; i < _boostEnums.Length; ++i)
		{
			// Each label is the first UILabel found under its button, so every boost button needs
			// its count label as a child.
			_boostCountLabels[i] = _boostButtons[i].GetComponentInChildren<UILabel>();
		}
	}
	
	void Update()
	{
		if (CurrentIndex == -1)
		{
			CurrentIndex = 0;
		}
		
		// Counts are read from the profile every frame, so any change to owned counts shows on the
		// next frame.
		_boostCountLabels[0].text = PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Consumable_KrabbyPatty).ToString();
		_boostCountLabels[1].text = PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Consumable_Shield).ToString();
		_boostCountLabels[2].text = PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Consumable_HeadStart).ToString();
	}


	public override void Init(MenuManager menuManager)
	{
		base.Init(menuManager);
	}


	public override void Open(string subMenuName)
	{
		// Shows the first boost in the buy group at once, matching the index 0 that Update then
		// selects.
		BoostBuyGroup.OnUpdateItem(StoreData.StoreItemEnum.Consumable_KrabbyPatty.ToString());
		
		//Carrousel to the current item
		for (int i = 0; i < CostumesCarrousel.AllButton.Length; ++i)
		{
			StoreData.StoreItemData data = DB.Instance.StoreData.GetStoreItemData(CostumesCarrousel.AllButton[i].ItemTypeEnum);
			// The first button whose costume matches the saved costume moves the slider there; if
			// none matches, the slider stays where it was.
			if(data.CostumeID.ToEnum<Bob.Costumes>()  == PlayerProfile.Instance.SelectedCostume)
			{
				CostumesCarrousel.Slider = i;
				break;
			}
		}
	}
			
	public override void Close()
	{
		base.Close();
		
		CurrentIndex = -1;
	}


	private void OnPlayBtnClick()
	{
		_menuManager.ChangeMenu("GameHUD", null, true, true);
	}


	private void OnBoostKrabbyClick()
	{
		CurrentIndex = 0; 
	}


	private void OnBoostShieldClick()
	{
		CurrentIndex = 1; 
	}
	
	
	private void OnBoostHeadStartClick()
	{
		CurrentIndex = 2; 
	}

	private void OnCostumeChanged(string itemName)
	{
		// The costume is saved as selected only when at least one of its item is owned; otherwise
		// the carousel moves but the selection does not change.
		StoreData.StoreItemData data = DB.Instance.StoreData.GetStoreItemData(itemName);
		//Make sure we actually can use this owned type (number of item >0)
		if(PlayerProfile.Instance.NumberOfOwnedItems(data.ItemTypeEnum.ToEnum<StoreData.StoreItemEnum>()) > 0)
		{
			PlayerProfile.Instance.SelectedCostume = data.CostumeID.ToEnum<Bob.Costumes>();
		}
	}

	private void OnCostumeBought(string itemName)
	{
		// Refreshes the carousel first, then reuses OnCostumeChanged, which equips the costume
		// once its owned count is above zero.
		CostumesCarrousel.RefreshAll();
		OnCostumeChanged(itemName);
	}
}
