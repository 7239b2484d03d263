/*
 * Creates one upgrade button per AllUpgrade entry at Start, stacks them in a vertical column, and
 * manages their selection and clicks. Each UpgradeItem receives this group and its index, and
 * reports clicks back through Select1Item and MainSendClickButton, which forwards the entry to
 * target by SendMessage. StoreManager calls RefreshLevel after an upgrade purchase and raises
 * ForceUnselect, which Update clears by deselecting every button.
 */
using UnityEngine;

public class UpgradeGroup : MonoBehaviour {
	public UpgradeItem TemplateButton;
	public UpgradeItem TemplateButtonSingle;
	[System.Serializable]
	public class UpgradeInfo
	{
		[StringEnumAttribute(typeof(StoreData.StoreItemEnum))]
		public string ItemTypeEnum;

		UpgradeItem _button;

		public UpgradeItem ButtonObject {
			get { return _button; }
			set { _button = value; }
		}

		public string TutorialKey;
	}
	public UpgradeInfo[] AllUpgrade;

	public GameObject target;
	public string functionName;

	// if used in the carousel the send msg function is different
	public bool ScrollMenu = false;

	public float VerticalRatio	= 0.5f;
	public float HorisontalRatio	= 0.80f;

	// Use this for initialization
	void Start () {
        if (TemplateButton == null || AllUpgrade.Length == 0)
            return;

		// create all the button objet using the template

		Transform trans = transform;

		// The column is sized against a 1280-high, 720-wide reference. For example, with
		// VerticalRatio 0.5 and 5 entries, the height is 640, the spacing is 640/4 = 160 and
		// maxYPos is 320, so the buttons sit at 320, 160, 0, -160 and -320. A single entry divides
		// by 1 and sits at the top.
		int heightPixels	= (int)(VerticalRatio*1280f);
		int widthPixels		= (int)(HorisontalRatio*720f);
		float offset= 0;

		offset = heightPixels;
		offset /= Mathf.Max(AllUpgrade.Length-1, 1);
		float maxYPos = heightPixels>>1;

		for(int i = 0; i < AllUpgrade.Length; i++)
		{
			StoreData.StoreItemData storeItem = DB.Instance.StoreData.GetStoreItemData(AllUpgrade[i].ItemTypeEnum);
			// Items with two or fewer upgrade entries use the single-step template.
			GameObject newobj = Instantiate( (storeItem.Upgrade.Length <=2) ?TemplateButtonSingle.gameObject: TemplateButton.gameObject ) as GameObject;
			newobj.SetActive( true );
			UpgradeItem upgradeItem = newobj.GetComponent<UpgradeItem>();
			newobj.transform.parent = trans;
			newobj.transform.localScale		=  Vector3.one;
			newobj.transform.localRotation	=  Quaternion.identity;
			newobj.transform.localPosition	=  Vector3.zero;
			
			if( upgradeItem )
			{
				// ButtonObject is only set when the copy has an UpgradeItem. Select1Item skips
				// entries where it is null.
				AllUpgrade[i].ButtonObject = upgradeItem;
				upgradeItem.InitUpgradeButton( this, i, maxYPos-(offset*i), widthPixels );
				
				AllUpgrade[i].ButtonObject.gameObject.SetActive( true );
			}
		}
	}

	public void MainSendClickButton( int index )
	{
		if(string.IsNullOrEmpty(functionName))
		{
			return;
		}
		// With no target set, messages go to this group's own object.
		if( target == null )
		{
			target = gameObject;
		}
		
		// The carousel mode sends only the item's enum string, while the normal mode sends the
		// whole UpgradeInfo. A receiver is not required in either case.
		if( ScrollMenu )
		{	
			target.SendMessage( functionName, AllUpgrade[index].ItemTypeEnum, SendMessageOptions.DontRequireReceiver );
		}
		else
		{
			target.SendMessage( functionName, AllUpgrade[index], SendMessageOptions.DontRequireReceiver );
		}
	}

	public void RefreshLevel()
	{
		foreach(UpgradeInfo info in AllUpgrade)
		{
			info.ButtonObject.SetLevel(PlayerProfile.Instance.NumberOfOwnedItems(Extensions.ToEnum<StoreData.StoreItemEnum>(info.ItemTypeEnum)));
		}
	}
	private void Update()
	{
        if (StoreManager.Instance.ForceUnselect)
		{
            StoreManager.Instance.ForceUnselect = false;
			Select1Item(-1);
		}
	}
	/// <summary>
	/// Deselects every button on disable, so the group shows nothing selected when it comes back.
	/// </summary>
	private void OnDisable()
	{
		Select1Item (-1);
	}
	/// <summary>
	/// Selects only the button at itemNumber. Passing -1 matches no index, so every button is
	/// deselected.
	/// </summary>
	public void Select1Item(int itemNumber)
	{
		for( int i = 0; i < AllUpgrade.Length; i++ )
		{
			if(AllUpgrade[i].ButtonObject != null)
			{
				AllUpgrade[i].ButtonObject.SelectItem(itemNumber == i);
			}
		}
	}
}
