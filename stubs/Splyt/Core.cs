// Stand-in for the Splyt analytics SDK (namespace Splyt): Core, Callback, Error, EntityInfo and
// InitParams. A service with no server: every call is answered at once with Error.Success and
// printed to the error stream.
using System;
using System.Collections.Generic;

namespace Splyt
{
	public delegate void Callback(Error error);

	public enum Error
	{
		Success = 0
	}

	/// <summary>
	/// A device or a user, as described to the analytics service.
	/// </summary>
	public class EntityInfo
	{
		private readonly string _type;
		private readonly string _id;
		private readonly Dictionary<string, object> _properties;

		private EntityInfo(string type, string id, Dictionary<string, object> properties)
		{
			_type = type;
			_id = id;
			_properties = properties;
		}

		public static EntityInfo createDeviceInfo(Dictionary<string, object> properties)
		{
			string id = null;
			if (properties != null && properties.ContainsKey("Device Id") && properties["Device Id"] != null)
			{
				id = properties["Device Id"].ToString();
			}
			return new EntityInfo("device", id, properties);
		}

		public static EntityInfo createUserInfo(string userId)
		{
			return new EntityInfo("user", userId, null);
		}

		public override string ToString()
		{
			int count = _properties == null ? 0 : _properties.Count;
			return _type + "(" + _id + ", " + count + " properties)";
		}
	}

	/// <summary>
	/// What Core.init is started with.
	/// </summary>
	public class InitParams
	{
		internal string CustomerId;
		internal EntityInfo DeviceInfo;
		internal EntityInfo UserInfo;
		internal int RequestTimeout;
		internal string Host;
		internal bool LogEnabled;

		public static InitParams create(string customerId, EntityInfo deviceInfo, EntityInfo userInfo, int reqTimeout, string host, bool logEnabled)
		{
			InitParams initParams = new InitParams();
			initParams.CustomerId = customerId;
			initParams.DeviceInfo = deviceInfo;
			initParams.UserInfo = userInfo;
			initParams.RequestTimeout = reqTimeout;
			initParams.Host = host;
			initParams.LogEnabled = logEnabled;
			return initParams;
		}
	}

	public static class Core
	{
		/// <summary>
		/// The parameters of the last init, kept as the SDK keeps them for its requests.
		/// </summary>
		internal static InitParams InitParameters { get; private set; }

		public static void init(InitParams initParams, Callback callback)
		{
			InitParameters = initParams;
			if (initParams != null)
			{
				Console.Error.WriteLine("[Splyt] init customer=" + initParams.CustomerId + " host=" + initParams.Host
					+ " device=" + initParams.DeviceInfo + " user=" + initParams.UserInfo);
			}
			else
			{
				Console.Error.WriteLine("[Splyt] init");
			}
			if (callback != null)
			{
				callback(Error.Success);
			}
		}

		public static void registerUser(EntityInfo userInfo, Callback callback)
		{
			Console.Error.WriteLine("[Splyt] registerUser " + userInfo);
			if (callback != null)
			{
				callback(Error.Success);
			}
		}

		public static void pause()
		{
			Console.Error.WriteLine("[Splyt] pause");
		}

		public static void resume()
		{
			Console.Error.WriteLine("[Splyt] resume");
		}
	}

	public static class Tuning
	{
		/// <summary>
		/// There is no server to fetch values from, so the refresh succeeds at once with nothing
		/// new.
		/// </summary>
		public static void refresh(Callback callback)
		{
			if (callback != null)
			{
				callback(Error.Success);
			}
		}

		/// <summary>
		/// No server values exist, so every variable has its default.
		/// </summary>
		public static T getVar<T>(string varName, T defaultValue)
		{
			return defaultValue;
		}
	}
}
