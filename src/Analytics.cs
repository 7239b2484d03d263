/*
 * Wraps the Splyt SDK in a scene component that initialises on Awake and then logs events,
 * purchases and device state, and reads tuning variables. Initialisation sends device and user
 * info, and on success opens a ten-day session transaction. Pausing ends that session, and
 * resuming restarts the SDK and opens a new one. Timed events and real purchases begin and end in
 * separate calls that must share the same tag or id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Splyt;
using Splyt.Plugins;

public class Analytics : MonoBehaviour {

	public bool IsLive = false;
	public string TestCustomerId = string.Empty;
	public string LiveCustomerId = string.Empty;

	public static Analytics Instance { get { return _sInstance; } }
	
	private static Analytics _sInstance;

	private string _customerId;
	
	void Awake()
	{
		// Instance refers to whichever component awoke last.
		_sInstance = this;
		// The customer id must be chosen before InitialiseAnalytics runs, because that method
		// reads it.
		_customerId = IsLive ? LiveCustomerId : TestCustomerId;
		
		InitialiseAnalytics();
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			//Splyt does not support two sessions transactions at the same time, so we have
			//to end the existing session transaction before we start a background one
			Session.Transaction().end();
			Splyt.Core.pause();
		} else {
			Splyt.Core.resume();
			// Reopens the session with the same timeout used at initialisation: 10*24*60*60 =
			// 864000 seconds, with any activity counting.
			Session.Transaction()
				.begin(10*24*60*60, Transaction.TimeoutMode.Any); //10 Days
		}
	}

	void OnDisable()
	{
		Session.Transaction().end();
	}
	
	public void RegisterUser(string userName)
	{
		EntityInfo userInfo =  EntityInfo.createUserInfo(userName);
		
		Callback cb = delegate(Error registerError) {
		};
		
		Splyt.Core.registerUser(userInfo, cb);
	}
	
	public void LogEvent(string tag, Dictionary<string, object> properties = null)
	{
		Transaction evTransaction = Instrumentation.Transaction(tag);
				
		if(properties != null)
		{
			// The properties go onto a separate transaction looked up by the same tag before the
			// event itself is sent.
			SetEventProperties(tag, properties);
		}
				
		evTransaction.beginAndEnd ();
	}
	
	public void LogTimedEventStart(string tag, Dictionary<string, object> properties = null)
	{
		Transaction evTransaction = Instrumentation.Transaction(tag);
		
		if(properties != null)
		{
				SetEventProperties(tag, properties);
		}
				
		evTransaction.begin();
	}
	
	public void LogTimedEventEnd(string tag, Dictionary<string, object> properties = null)
	{
		Transaction evTransaction = Instrumentation.Transaction(tag);
		
		if(properties != null)
		{
			SetEventProperties(tag, properties);
		}
				
		evTransaction.end ();
	}
	
	/// <summary>
	/// Virtual purchases are always priced in the fixed in-game currency label, not one the caller
	/// supplies.
	/// </summary>
	public void LogVirtualPurchase(string id, string itemName, double price, string pointOfSale)
	{
		Purchase.Transaction(id)
		   .setProperty("Type", "Virtual")
		   .setOfferId(id)
		   .setItemName(itemName)
		   .setPrice(price, "Dubloons")
		   .setPointOfSale(pointOfSale)
		   .beginAndEnd();
	}
	   
	public void LogRealPurchase(string id, string itemName, double price, string currencySymbol, string pointOfSale)
	{
		Purchase.Transaction(id)
		   .setProperty("Type", "Real")
		   .setOfferId(id)
		   .setItemName(itemName)
		   .setPrice(price, currencySymbol)
		   .setPointOfSale(pointOfSale)
		   .beginAndEnd();
	}
	
	/// <summary>
	/// Opens a real purchase that stays pending until LogRealPurchaseSuccess or LogRealPurchaseFail
	/// ends it with the same id.
	/// </summary>
	public void LogRealPurchaseStart(string id, string itemName, double price, string currencySymbol, string pointOfSale)
	{
		Purchase.Transaction(id)
		   .setProperty("Type", "Real")
		   .setOfferId(id)
		   .setItemName(itemName)
		   .setPrice(price, currencySymbol)
		   .setPointOfSale(pointOfSale)
		   .begin();
	}

	public void LogRealPurchaseSuccess(string id)
	{
		Purchase.Transaction(id).end ();
	}
	
	public void LogRealPurchaseFail(string id)
	{
		// Ends the purchase with the result string "error", while the success path passes none.
		Purchase.Transaction(id).end ("error");
	}
	
	public void SetEventProperties(string tag, Dictionary<string, object> properties)
	{
		// Sets the properties and calls update(1) on the tag's transaction; LogEvent,
		// LogTimedEventStart and LogTimedEventEnd all send their properties through here.
		Instrumentation.Transaction(tag).setProperties(properties).update(1);
	}
	
	public void UpdateDeviceState(Dictionary<string, object> state)
	{
		Instrumentation.updateDeviceState (state);
	}
	
	public void RefereshTunningVariables(Callback cb)
	{
		Tuning.refresh(cb);
	}
	
	public T GetTunningVariable<T>(string id, T defaultValue)
	{
		return Tuning.getVar(id, defaultValue);
	}
	
	private void InitialiseAnalytics()
	{
		//Construct initial Device EntityInfo
		Dictionary<string, object> initialDeviceInfo = new Dictionary<string, object>();
		// The device unique identifier serves both as a device property and, below, as the initial
		// user id.
		initialDeviceInfo.Add ("Device Id", SystemInfo.deviceUniqueIdentifier);
		initialDeviceInfo.Add ("Device Model", SystemInfo.deviceModel);
		initialDeviceInfo.Add ("Device OS", SystemInfo.operatingSystem);
		initialDeviceInfo.Add ("Screen Width", Screen.width);
		initialDeviceInfo.Add ("Screen Height", Screen.height);
		EntityInfo deviceInfo = EntityInfo.createDeviceInfo(initialDeviceInfo);
		
		//Construct initial User EntityInfo
		EntityInfo userInfo =  EntityInfo.createUserInfo(SystemInfo.deviceUniqueIdentifier);
		
		InitParams initParams = InitParams.create(_customerId, deviceInfo, userInfo, 3000, "https://data.splyt.com", false);
		
		// The session transaction begins only when init reports Success; any other result leaves
		// no session open.
		Callback cb = delegate(Error initError) {
			if (initError == Error.Success) {
				
				//Begin Session Transaction with 10 day timeout
				Session.Transaction()
					.begin(10*24*60*60, Transaction.TimeoutMode.Any); //10 Days

			}
		};
		
		Splyt.Core.init(initParams, cb);
	}
}
