/*
 * A shell-game minigame: shells open to reveal rewards, close, move to the centre, and jitter
 * while their rewards are reassigned. They then return to their slots and the player picks one.
 * The chosen shell moves to the centre and opens, the reward is granted, and an end panel is
 * shown. PlayGame starts a round, and Update drives a state machine that advances on elapsed time
 * in _currentTime; ClickOnShell supplies the player's pick. Shell clones are created once from a
 * template and reused, and _shufflePool maps each slot index to its reward item name. TryAgainCB
 * charges a price and replays the round with a faster drape.
 */
using UnityEngine;
using System;

public class ShellGame : MonoBehaviour  
{
	/// <summary>
	/// Awake sets Init, which Update ignores until PlayGame moves to StartDrape. WaitOnClick waits
	/// for ClickOnShell, and WaitChosen lasts a single frame.
	/// </summary>
	private enum StateMachine
	{
		NotInit, Init, StartDrape, WaitOnOpen, MoveOnCenter, WaitOnShuffle, MoveBack, WaitOnClick, WaitChosen, ChosenAnimation, OpenWiningShell, End
	}
	
	
	public GameObject EndGameGroup;
	public GameObject DrapeGroup;
	public GameObject ShellGroup;
	
	public GameObject BackgroundGroup;
	
	public UITweener LowerDrapeAnim;
	public UITweener LeftDrapeAnim;
	public UITweener RightDrapeAnim;
	public UITweener DrapePopup;
	private UITweener _drapeGroupAnim;
	
	public GameObject DrapeFastGroup;
	public UITweener LowerDrapeFastAnim;
	public UITweener LeftDrapeFastAnim;
	public UITweener RightDrapeFastAnim;
	
	public UILabel EndGameTextWinItem;
	public UILabel EndGameTryAgainCost;
	public UILabel PickOneLabel;

	/// <summary>
	/// Store item names; RandomizeShell assigns them to the shells in a cycle.
	/// </summary>
	[StringEnumAttribute(typeof(StoreData.StoreItemEnum))]public string[] RewardPool; // Item Store's itemname

	public ShellGameTemplate ShellTemplate;
	public Transform[] ShellObject;
	public Transform CenterHook;
	
	
	private StateMachine _state;
	/// <summary>
	/// These three arrays are sized to ShellObject.Length in Awake and share the slot index.
	/// </summary>
	private string[] _shufflePool;
	private GameObject[] _shellClone;
	private ShellGameTemplate[] _shellCloneTemplate;
	
	/// <summary>
	/// Durations in seconds for the timed states.
	/// </summary>
	static float TIME_MOVECENTER = 0.75f;
	static float TIME_SHUFFLE = 0.75f;
	static float TIME_MOVEBACK = 0.75f;
	static float TIME_WINNERMOVECENTER = 1.5f;
	static float TIME_RAINBOWANIM = 1.5f;
	
	private float _currentTime;
	/// <summary>
	/// Time.time when PlayGame ran; StartDrape compares the drape tween timings against it.
	/// </summary>
	private float _timeAtDrapeStart;
	private int _winIndex;

	private GameHUD _callingMenu;
	
	
	/// <summary>
	/// False on the first play. TryAgainCB sets it and nothing here clears it, so every later play
	/// of this component uses the fast drape.
	/// </summary>
	private bool _fastDrape;
	
	
	/// <summary>
	/// Records the last AnimateAllShell call, so StartDrape opens the shells only once.
	/// </summary>
	private bool _shellsOpened;


	/// <summary>
	/// Must run before PlayGame, which relies on the arrays sized here.
	/// </summary>
	void Awake()
	{
		_drapeGroupAnim = DrapeGroup.GetComponent<UITweener>();
		_shufflePool = new string[ShellObject.Length];
		_shellClone = new GameObject[ShellObject.Length];
		_shellCloneTemplate = new ShellGameTemplate[ShellObject.Length];
		
		_state = StateMachine.Init;
		
		ShellTemplate.gameObject.SetActive(false);
	}
	
	void Update ()
	{	
		switch(_state)
		{
			case StateMachine.StartDrape:
				_currentTime = _currentTime + Time.deltaTime;
				if (!_shellsOpened)
				{
					// With the normal drape, the shells open on the first StartDrape frame. With
					// the fast drape they wait for 66.5% of the left fast tween plus its delay: a
					// 1 s duration and 0.2 s delay give 0.865 s after start.
					if (!_fastDrape || (_fastDrape && (_timeAtDrapeStart + LeftDrapeFastAnim.duration * 0.665f + LeftDrapeFastAnim.delay) <= Time.time ))
					{
						SellariaAudioManager.PlayEvent("AudioObjectEvent_Minigame_ClamsOpen", null);
						AnimateAllShell(true);
					}
				}
				// Leaves StartDrape once the active left drape tween's duration plus delay has
				// passed.
				if ((!_fastDrape && (_timeAtDrapeStart + LeftDrapeAnim.duration + LeftDrapeAnim.delay <= Time.time )) || (_fastDrape && (_timeAtDrapeStart + LeftDrapeFastAnim.duration + LeftDrapeFastAnim.delay <= Time.time )))
				{	
					_currentTime = 0.0f;
					_state = StateMachine.WaitOnOpen;
				}
					
				break;
			
			case StateMachine.WaitOnOpen:
				_currentTime = _currentTime + Time.deltaTime;
				// The shells stay open for 2.5 s so their rewards can be seen.
				if (_currentTime > 2.5f)
				{
					SellariaAudioManager.PlayEvent("AudioObjectEvent_Minigame_ClamsClose", null);
					_currentTime = 0.0f;
					_state = StateMachine.MoveOnCenter;
					AnimateAllShell(false);
				}
				break;
			case StateMachine.MoveOnCenter:
				_currentTime = _currentTime + Time.deltaTime;
				foreach(GameObject shellClone in _shellClone)
				{
					// The target is the negative of the slot's position, which places each clone
					// at its slot parent's origin. Lerping from the current position with a
					// growing t eases the move, and it reaches the target once t is 1 or more.
					shellClone.transform.localPosition = Vector3.Lerp(shellClone.transform.localPosition, -shellClone.transform.parent.localPosition
												, _currentTime / TIME_MOVECENTER);
				}
				if (_currentTime > TIME_MOVECENTER)
				{
					SellariaAudioManager.PlayEvent("AudioObjectEvent_Minigame_ClamShuffle", null);
					_currentTime = 0.0f;
					_state = StateMachine.WaitOnShuffle;
				}
				break;
			case StateMachine.WaitOnShuffle:
				_currentTime = _currentTime + Time.deltaTime;
				foreach(GameObject shellClone in _shellClone)
				{
					// Integer Random.Range excludes its maximum, so each frame jitters every clone
					// by -48 to 47 on x and y around the centre.
					shellClone.transform.localPosition
						= new Vector3(UnityEngine.Random.Range(-48, 48) - shellClone.transform.parent.localPosition.x,
									  UnityEngine.Random.Range(-48, 48) - shellClone.transform.parent.localPosition.y,0);
				}
				

				if (_currentTime > TIME_SHUFFLE)
				{
					_currentTime = 0.0f;
					// Rewards are reassigned while the shells are bunched together, so where a
					// shell started no longer tells what it holds. SetShellInfo resets each clone
					// to its slot, so the jitter offset is applied again immediately afterwards.
					RandomizeShell();
					foreach(GameObject shellClone in _shellClone)
					{
						shellClone.transform.localPosition
							= new Vector3(UnityEngine.Random.Range(-48, 48) - shellClone.transform.parent.localPosition.x,
										  UnityEngine.Random.Range(-48, 48) - shellClone.transform.parent.localPosition.y,0);
					}
					_state = StateMachine.MoveBack;
				}
				break;
			case StateMachine.MoveBack:
				_currentTime = _currentTime + Time.deltaTime;
				foreach(GameObject shellClone in _shellClone)
				{
					// Eases each clone back to its slot, then snaps it to zero when the time is
					// up.
					shellClone.transform.localPosition = Vector3.Lerp(shellClone.transform.localPosition, Vector3.zero
												, _currentTime / TIME_MOVEBACK);
				}
				if (_currentTime > TIME_MOVEBACK)
				{
					foreach(GameObject shellClone in _shellClone)
					{
						shellClone.transform.localPosition = Vector3.zero;
					}
					_currentTime = 0.0f;

					_state = StateMachine.WaitOnClick;
					PickOneLabel.enabled = true;
					SellariaAudioManager.PlayEvent("AudioObjectEvent_MU_Minigame_PickOne", null);
				}
				break;
			case StateMachine.WaitOnClick:
				break;
			case StateMachine.WaitChosen:
				
				// The offset is the winner's slot position minus CenterHook's parent position. It
				// becomes the winner's local position once the winner is reparented under
				// CenterHook.
				Vector3 transit = _shellClone[_winIndex].transform.parent.localPosition;
				transit -= CenterHook.parent.localPosition;
				
				_shellClone[_winIndex].transform.parent = CenterHook;
				_shellClone[_winIndex].transform.localPosition = transit;
				_shellClone[_winIndex].transform.localScale = Vector3.one;
				_shellClone[_winIndex].transform.localRotation = Quaternion.identity;
				
				ShellGameTemplate item = _shellClone[_winIndex].GetComponent<ShellGameTemplate>();
				item.SetScaleSmall(false);
				
				// Every shell except the winner fades out.
				for(int i = 0; i < _shellClone.Length; ++i)
				{
					if (i != _winIndex)
					{
						ShellGameTemplate tempHide = _shellClone[i].GetComponent<ShellGameTemplate>();
						tempHide.AlphaAnimHide();
					}
				}
				
				
				_currentTime = 0.0f;
				_state = StateMachine.ChosenAnimation;
				break;
			
			case StateMachine.ChosenAnimation:
				_currentTime = _currentTime + Time.deltaTime;
				// Eases the winner to CenterHook's origin over TIME_WINNERMOVECENTER, then snaps
				// it there.
				_shellClone[_winIndex].transform.localPosition = Vector3.Lerp(_shellClone[_winIndex].transform.localPosition, Vector3.zero
												, _currentTime / TIME_WINNERMOVECENTER);
				if (_currentTime > TIME_WINNERMOVECENTER)
				{
					SellariaAudioManager.PlayEvent("AudioObjectEvent_Minigame_WinSFX", null);
					_currentTime = 0.0f;
					_shellClone[_winIndex].transform.localPosition = Vector3.zero;
					
					// Only the chosen shell opens.
					AnimateShell(true, _winIndex);
					_state = StateMachine.OpenWiningShell;
				}
				break;
			case StateMachine.OpenWiningShell:
				_currentTime = _currentTime + Time.deltaTime;
				if (_currentTime > TIME_RAINBOWANIM)
				{
					GiveReward();
					EndGameGroup.SetActive(true);
					
					// The win text is the localized item title formatted with the item's Price.
					StoreData.StoreItemData winItem = DB.Instance.StoreData.GetStoreItemData(_shufflePool[_winIndex]);
					EndGameTextWinItem.text = string.Format(SellariaLocalization.Instance.GetValue(winItem.TitleName), winItem.Price);
					EndGameTryAgainCost.text = DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.MenuItem_ShellGame_TryAgain).Price.ToString();
					_state = StateMachine.End;
				}
				break;
			case StateMachine.End:
				break;
		}
	}
	
	public void PlayGame(GameHUD caller)
	{
		_callingMenu = caller;
		caller.ScoreMarkParent.gameObject.SetActive(false);
		
		// Tweens are reset, rewards assigned (which creates the clones on the first play), and
		// shells closed. The shell group stays hidden until DrapeDownCB.
		Reset();
		RandomizeShell();
		AnimateAllShell(false);
		ShellGroup.SetActive(false);
		EndGameGroup.SetActive(false);
		PickOneLabel.enabled = false;
		
		
		if (!_fastDrape)
		{
			BackgroundGroup.SetActive(false);
			DrapeGroup.SetActive(true);
			LowerDrapeAnim.PlayForward();
			LeftDrapeAnim.PlayForward();
			RightDrapeAnim.PlayForward();
			DrapePopup.Reset();
			DrapePopup.PlayForward();
			SellariaAudioManager.PlayEvent("AudioObjectEvent_MU_Minigame_Intro", null);
			MusicManager.PlayMusic(string.Empty);
		}
		else
		{
			DrapeFastGroup.SetActive(true);
			LowerDrapeFastAnim.Reset();
			LeftDrapeFastAnim.Reset();
			RightDrapeFastAnim.Reset();
			
			LowerDrapeFastAnim.PlayForward();
			LeftDrapeFastAnim.PlayForward();
			RightDrapeFastAnim.PlayForward();
			
			SellariaAudioManager.PlayEvent("AudioObjectEvent_Minigame_CurtainCloses", null);
		}
		_state = StateMachine.StartDrape;
		_currentTime = 0.0f;
		_timeAtDrapeStart = Time.time;
	}
	
	/// <summary>
	/// Rewards are first dealt in a cycle with i % RewardPool.Length: three shells and two rewards
	/// give 0, 1, 0. Then 50 to 99 swaps exchange slot 0 with a random slot from 1 to Length-1.
	/// </summary>
	private void RandomizeShell()
	{
		int[] shell = new int[ShellObject.Length];
		shell[0] = UnityEngine.Random.Range(0, ShellObject.Length);
		
		for(int i = 0 ; i < ShellObject.Length ; ++i)
		{
			shell[i] = i % RewardPool.Length; // Make sure that it's fair //
		}
		
		int temp;
		int swapCount = UnityEngine.Random.Range(50, 100); //Try to be random enough
		for(int i = 0 ; i < swapCount ; ++i) //This should randomize the shells
		{
			int j = UnityEngine.Random.Range(1, ShellObject.Length);
			temp = shell[0];
			shell[0] = shell[j];
			shell[j] = temp;
		}
		
		for(int i = 0 ; i < ShellObject.Length; ++i)
		{
			SetShellInfo(i, shell[i]);
		}
	}
	
	/// <summary>
	/// The clone for a slot is created on its first call, and its template component is cached;
	/// later calls reuse both. Each call reparents the clone under its slot and resets its
	/// transform.
	/// </summary>
	private void SetShellInfo(int shellID, int rewardID)
	{
		_shufflePool[shellID] = RewardPool[rewardID];
		
		var clone = _shellClone[shellID];
		if (clone == null)
		{
			clone = Instantiate(ShellTemplate.gameObject) as GameObject;
			clone.SetActive(true);
			_shellClone[shellID] = clone;
			_shellCloneTemplate[shellID] = clone.GetComponent<ShellGameTemplate>();
		}
		
		Transform cloneTransform = clone.transform;
		cloneTransform.parent = ShellObject[shellID];
		cloneTransform.localPosition = Vector3.zero;
		cloneTransform.localRotation = Quaternion.identity;
		cloneTransform.localScale = Vector3.one;

		
		StoreData.StoreItemData item = DB.Instance.StoreData.GetStoreItemData(_shufflePool[shellID]);
		
		ShellGameTemplate templ = _shellCloneTemplate[shellID];
		templ.IconGroup.SetActive(true);
		templ.InitFromGroup(this, shellID);
		templ.Icon.spriteName = item.ButtonSprite;
		templ.Icon.MakePixelPerfect();
		templ.Icon.transform.localScale = Vector3.one;
		// An item with MaxQuantity 0 counts as a coin reward and shows its Price; other items show
		// no coin text. GiveReward uses the same test.
		templ.CoinValue.text = (item.MaxQuantity == 0) ? item.Price.ToString() : string.Empty;
		templ.HasCoinValue = item.MaxQuantity == 0;
		// The icon group is enabled only while it is set up, then hidden again.
		templ.IconGroup.SetActive(false);
	}

	private void AnimateAllShell(bool open)
	{
		for(int i = 0 ; i < _shellClone.Length ; ++i)
		{
			AnimateShell(open, i);
		}
		_shellsOpened = open;
	}
	
	private void AnimateShell(bool open, int shellID)
	{
		ShellGameTemplate temp = _shellClone[shellID].GetComponent<ShellGameTemplate>();
		temp.Open(open);
	}
	
	private void Reset()
	{
		_drapeGroupAnim.Reset();
		LeftDrapeAnim.Reset();
		RightDrapeAnim.Reset();
	}


	/// <summary>
	/// Shows the shells and background once the drape has come down.
	/// </summary>
	public void DrapeDownCB()
	{
		ShellGroup.SetActive(true);
		BackgroundGroup.SetActive(true);
		SellariaAudioManager.PlayEvent("AudioObjectEvent_Minigame_CurtainOpens", null);
    }
	
	/// <summary>
	/// Hides both drape groups, so this works for either drape speed.
	/// </summary>
	public void DrapeOpenCB()
	{
		DrapeGroup.SetActive(false);
		DrapeFastGroup.SetActive(false);
	}
	
	/// <summary>
	/// A balance equal to the price is enough. If the player can't afford it, a popup offers the
	/// coin shop, which GoToCoinShop opens on Yes.
	/// </summary>
	public void TryAgainCB()
	{	
		int playerCoinAmounnt = PlayerProfile.Instance.VirtualCurrency;
		StoreData.StoreItemData itemCost = DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.MenuItem_ShellGame_TryAgain);
		if (itemCost.Price <= playerCoinAmounnt)
		{
			PlayerProfile.Instance.UseVirtualCurrency(itemCost.Price);
			_fastDrape = true;
			AnimateAllShell(false);
			PlayGame(_callingMenu);
		}
		else
		{
			PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Store_popup_NEM_title"), SellariaLocalization.Instance.GetValue("Store_popup_NEM_Message"), SellariaLocalization.Instance.GetValue("Common_Yes"), GoToCoinShop, SellariaLocalization.Instance.GetValue("Common_No"));
		}
	}
	private void GoToCoinShop()
	{
		StoreManager.Instance.OpenCoinPacks();
	}

	
	/// <summary>
	/// Restores the music and score marks, shows the tally screen, and deactivates this minigame.
	/// </summary>
	public void ContinueCB()
	{
		ThemeManager.Instance.RestoreMusic();
		_callingMenu.ScoreMarkParent.gameObject.SetActive(true);
		_callingMenu.ShowTallyScreen();
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Clicks outside WaitOnClick are ignored. Because the state changes here, only the first pick
	/// counts.
	/// </summary>
	public void ClickOnShell(int index)
	{
		if (_state != StateMachine.WaitOnClick)
		{
			return;
		}
		
		_winIndex = index;
		_shellCloneTemplate[index].Picked = true;
		
		_state = StateMachine.WaitChosen;
		
		PickOneLabel.enabled = false;
		
		SellariaAudioManager.PlayEvent("AudioObjectEvent_Minigame_DrumRoll", null);
	}

	/// <summary>
	/// A MaxQuantity of 0 adds Price as virtual currency; any other item adds one consumable, named
	/// by parsing the reward name into the enum. The voice line depends on the item type, and types
	/// not listed play none.
	/// </summary>
	public void GiveReward()
	{
		StoreData.StoreItemData item = DB.Instance.StoreData.GetStoreItemData(_shufflePool[_winIndex]);
		
		if (item.MaxQuantity == 0 )
		{
			PlayerProfile.Instance.AddVirtualCurrency(item.Price, false);
		}
		else
		{
			ConsumableItem cItem = new ConsumableItem();
			cItem.ItemName = _shufflePool[_winIndex].ToEnum<StoreData.StoreItemEnum>();
			PlayerProfile.Instance.AddItemToInventory(cItem);
		}
		
		switch (item.ItemTypeEnum.ToEnum<StoreData.StoreItemEnum>())
		{
			case StoreData.StoreItemEnum.ShellReward_CoinLow:
			case StoreData.StoreItemEnum.ShellReward_CoinMedium:
				SellariaAudioManager.PlayEvent("AudioObjectEvent_VO_Spongebob_SeaShellShuffle_LittleWin", null);
				break;
			case StoreData.StoreItemEnum.ShellReward_CoinHigh:			
			case StoreData.StoreItemEnum.Consumable_KrabbyPatty:
			case StoreData.StoreItemEnum.Consumable_Shield:
			case StoreData.StoreItemEnum.Consumable_HeadStart:
				SellariaAudioManager.PlayEvent("AudioObjectEvent_VO_Spongebob_SeaShellShuffle_BigWin", null);
				break;
		}
	}
}
