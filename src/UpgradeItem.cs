/*
 * Controls a single upgrade button. Awake finds its title, icon, click relay, tutorial marker and
 * scale tween on itself or its children. InitUpgradeButton, called from UpgradeGroup.Start, fills
 * them from store data and positions the button. SetLevel shows the owned-level pips and the next
 * price. Clicks reach ClickInitialisedButton, which selects this button in its group and forwards
 * its index.
 */
using UnityEngine;

public class UpgradeItem : MonoBehaviour {
    
    public GameObject NotBough;
    public GameObject Bough;

    public GameObject LabelTitle;
    public GameObject[] UpgradeObjectGroup;
    public GameObject ItemIcon;
    public UILabel CostLabel;
    public GameObject BuyGroup;

	SellariaLocalize _title;
	SellariaLocalize _currentLevel;
    TutorialItem _tutorialItem;
	UIButtonMessage _message;
    UpgradeGroup _group;
    int _index;
    GameObject[] _activeList;
    GameObject[] _inactiveList;

	UISprite _sprite;

	TweenScale _scaleAnim;

	void Awake()
	{
		if(LabelTitle != null)
		{
			_title = LabelTitle.GetComponent<SellariaLocalize>();
			if(_title == null)
			{
				_title = LabelTitle.GetComponentInChildren<SellariaLocalize>();
			}
		}

		if(ItemIcon != null)
		{
			_sprite = ItemIcon.GetComponent<UISprite>();
			if(_sprite == null)
			{
				_sprite = ItemIcon.GetComponentInChildren<UISprite>();
			}
		}
		_message = GetComponent<UIButtonMessage>();
		if(_message == null)
		{
			_message = GetComponentInChildren<UIButtonMessage>();
		}
		_tutorialItem = GetComponent<TutorialItem>();
		if(_tutorialItem == null)
		{
			_tutorialItem = GetComponentInChildren<TutorialItem>();
		}
		_scaleAnim = GetComponent<TweenScale>();
		// Every button starts deselected, with its tween reset and disabled.
		SelectItem (false);
	}

	public void SelectItem(bool select)
	{
		if(_scaleAnim != null)
		{
			if( select == true )
			{
				// Selecting a button whose tween is already running does nothing, so repeated
				// clicks do not restart the scale animation.
				if(_scaleAnim.enabled == false )
				{
					_scaleAnim.Reset();
					_scaleAnim.PlayForward();
					_scaleAnim.enabled = true;
				}
			}
			else
			{
				_scaleAnim.Reset();
				_scaleAnim.enabled = false;
			}
		}
	}
    
    //  int index in the Upgradegroup
    public void InitUpgradeButton( UpgradeGroup group, int index, float PosHeight = 0, float ScreenWidth = 720 )
    {
        _group = group;
        _index = index;

		UpgradeGroup.UpgradeInfo info = group.AllUpgrade[index];

		StoreData.StoreItemData storeItem = DB.Instance.StoreData.GetStoreItemData(info.ItemTypeEnum);
		
		// The icon sprite is replaced only when the store data names one.
		if(	string.IsNullOrEmpty(storeItem.ButtonSprite)==false && _sprite != null )
		{
			_sprite.spriteName = storeItem.ButtonSprite;
			_sprite.MakePixelPerfect();
		}

		if(_title != null)
		{
			// Uses the item's enum string as the localization key when no title is given.
			_title.Key = string.IsNullOrEmpty(storeItem.TitleName)?storeItem.ItemTypeEnum: storeItem.TitleName;
		}

		if(_message != null)
		{
			// The click relay is pointed at this object so the click can carry this button's index
			// back to the group.
			_message.target = gameObject;
			_message.functionName = "ClickInitialisedButton";
		}

		if(string.IsNullOrEmpty(info.TutorialKey) == false && _tutorialItem != null)
		{
			_tutorialItem.ChangeKey(info.TutorialKey);
			_tutorialItem.SaveData();
		}

        // Only the vertical position is applied; x is always 0.
        transform.localPosition = new Vector3 (0, PosHeight, 0);

        SetLevel(PlayerProfile.Instance.NumberOfOwnedItems(Extensions.ToEnum<StoreData.StoreItemEnum>(info.ItemTypeEnum)));
    }

    public void SetLevel(int levelUpgrade)
    {
		// Example with 4 pips at level 2: pips 0 and 1 are shown, and 2 and 3 are hidden. Since 2
		// < 4 the buy group is shown, with its price taken from Upgrade[3]. At level 4 the buy
		// group is hidden and no price is read. This needs _group and _index, which
		// InitUpgradeButton sets.
		for ( int i =0; i < UpgradeObjectGroup.Length; i++ )
        {
			UpgradeObjectGroup[i].SetActive(i <= levelUpgrade-1 );
        }

		bool buytimeEnabled = levelUpgrade < UpgradeObjectGroup.Length;

		BuyGroup.SetActive( buytimeEnabled );

		if(buytimeEnabled == true )
		{
			UpgradeGroup.UpgradeInfo info = _group.AllUpgrade[_index];

			StoreData.StoreItemData storeItem = DB.Instance.StoreData.GetStoreItemData(info.ItemTypeEnum);

			CostLabel.text =storeItem.Upgrade[levelUpgrade+1].CostCoin.ToString();
		}
    }

    public void ClickInitialisedButton()
    {
		// Selection happens before the message is sent, so whatever receives the click already
		// sees this button as selected.
		_group.Select1Item (_index);
        _group.MainSendClickButton(_index);
    }
}
