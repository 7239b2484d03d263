/*
 * Drives one button created by either an icon group or a carrousel. Init fills the sprite and
 * title from the store data and redirects the button's click to ClickInitialisedButton, which
 * reports the button's index back to the owning group. Refresh and Update keep the owned-quantity
 * label current, and Refresh dims the sprite when none are owned. The index is used to read the
 * owner's entry for the item type and tutorial key.
 */
using UnityEngine;

public class IconButtonReq : MonoBehaviour 
{
	public UILabel Label;
	public UISprite Sprite;
	public UISprite Background;
	public UILabel LabelQuantity;
	
	public string[] Variation;
	
	SellariaLocalize _localisation;
	TutorialItem _tutorialItem;
	UIButtonMessage _message;
	IconButtonGroup _group;
	CarrouselGroup _carrouselGroup;
	int _index;
	
	int _localQuantity;
	
	void Awake()
	{
		if (Label != null)
		{
			_localisation = Label.gameObject.GetComponent<SellariaLocalize>();
		}
		
		_message = GetComponent<UIButtonMessage>();
		if (_message == null)
			_message = GetComponentInChildren<UIButtonMessage>();
		
		_tutorialItem = GetComponent<TutorialItem>();
		if (_tutorialItem == null)
			_tutorialItem = GetComponentInChildren<TutorialItem>();
		
		// Without a quantity label there is nothing for Update to poll.
		if (LabelQuantity == null)
			enabled = false;
		
	}
	
	/// <summary>
	/// This relies on Awake having cached the components, which holds because both groups activate
	/// the clone before calling it. Exactly one of the two casts succeeds.
	/// </summary>
	public void InitIconButton(object group, int index)
	{
		_group = group as IconButtonGroup;
		_carrouselGroup = group as CarrouselGroup;
		_index = index;
		
		StoreData.StoreItemData itemData = DB.Instance.StoreData.GetStoreItemData(GetItemEnum());
		
		if (!string.IsNullOrEmpty(itemData.ButtonSprite) && Sprite != null)
		{
			Sprite.spriteName = itemData.ButtonSprite;
			Sprite.MakePixelPerfect();
		}
		
		
		if (Label != null)
		{
			StoreItem serverStoreItem = string.IsNullOrEmpty(itemData.ServerKey) ? null : InAppPurchasesManager.Instance.GetItemInfo(itemData.ServerKey);
			
			// The title comes from the server title if there is one, then the local title name,
			// then the enum name.
			string constructString = string.IsNullOrEmpty(itemData.TitleName) ? itemData.ItemTypeEnum : itemData.TitleName;
			if (serverStoreItem != null && !string.IsNullOrEmpty(serverStoreItem.Title))
			{
				constructString = serverStoreItem.Title;
			}
			
			// With a localizer the text is used as a lookup key, otherwise it is shown as it is.
			if (_localisation != null)
				_localisation.Key = constructString;
			else
				Label.text = constructString;
		}
		
		if (_message != null)
		{
			_message.target = gameObject;
			// Routes the button's click to this component, which knows its index.
			_message.functionName = "ClickInitialisedButton";
		}
		
		if (!string.IsNullOrEmpty(GetTutorialKey()) && _tutorialItem != null)
		{
			_tutorialItem.ChangeKey(GetTutorialKey());
			_tutorialItem.SaveData();
		}
		
		// Random.Range with integers excludes the maximum, so any variation can be picked. With
		// only one variation, nothing is set.
		if (Variation != null && Variation.Length > 1)
		{
			int variation = UnityEngine.Random.Range(0, Variation.Length);
			if(_group != null)
			{
				_group.AllButton[index].Variation = Variation[variation];
			}
			else
			{
				_carrouselGroup.AllButton[index].Variation = Variation[variation];
			}
				
		}
	}
	
	public void Refresh()
	{
		// A carrousel always dims its buttons, while an icon group does so only when
		// ShadeOnNullQuantity is set.
		if ((_group != null && _group.ShadeOnNullQuantity) || _carrouselGroup != null)
		{
			if (Sprite != null)
			{
				int count = PlayerProfile.Instance.NumberOfOwnedItems( GetItemEnum());
				
				if (count == 0)
				{
					Sprite.color = new Color(0.25f, 0.25f, 0.25f, 0.25f);
				}
				else
				{
					Sprite.color = Color.white;
				}
			}
		}
		
		if (LabelQuantity != null)
		{
			int count = PlayerProfile.Instance.NumberOfOwnedItems( GetItemEnum());
			LabelQuantity.text = count.ToString();
		}
	}
	
	void Update()
	{
		// The quantity is polled every frame, but the text is rewritten only when it changes.
		// Since the cached count starts at 0, an initial 0 is shown by Refresh rather than here.
		if (LabelQuantity != null)
		{
			int count = PlayerProfile.Instance.NumberOfOwnedItems( GetItemEnum());
			if (count != _localQuantity)
			{
				LabelQuantity.text = count.ToString();
				_localQuantity = count;
			}
		}
	}
	
	public void ClickInitialisedButton()
	{
		// Entries flagged with BoolData show a popup instead of forwarding the click while the
		// server is unreachable.
		if (_group != null && _group.AllButton[_index].BoolData && !DB.Instance.IsConnectedServer())
		{
			PopupManager.Instance.ShowPopup("Store", "No Connection to the server store", "Ok", null);
		}
		else if(_group != null)
		{
			_group.MainSendClickButton(_index);
		}
		else 
		{
			_carrouselGroup.MainSendClickButton(_index);
		}
	}
	
	StoreData.StoreItemEnum GetItemEnum()
	{
		if(_carrouselGroup != null)
		{
			return _carrouselGroup.AllButton[_index].ItemTypeEnum.ToEnum<StoreData.StoreItemEnum>();
		}
		else
		{
			return _group.AllButton[_index].ItemTypeEnum.ToEnum<StoreData.StoreItemEnum>();
		}
	}
	
	string GetTutorialKey()
	{
		if(_carrouselGroup != null)
		{
			return _carrouselGroup.AllButton[_index].TutorialKey;
		}
		else
		{
			return _group.AllButton[_index].TutorialKey;
		}
	}
}
