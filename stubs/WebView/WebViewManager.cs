// Stand-in for the web view plugin behind WebViewManager. No page is shown: the address asked for
// is printed to the error stream and kept, so that a host can show it.
using System;

public class WebViewManager
{
	private static WebViewManager _instance;

	private string _lastUrl;

	public static WebViewManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new WebViewManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The last address asked for, or null before the first.
	/// </summary>
	public string LastUrl
	{
		get { return _lastUrl; }
	}

	public void ShowWebUrl(string url, bool flag)
	{
		_lastUrl = url;
		Console.Error.WriteLine("[WebView] open " + url);
	}
}
