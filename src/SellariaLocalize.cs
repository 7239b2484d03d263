using UnityEngine;

/// <summary>
/// Shows on its label the string of Key in the current language, when enabled and whenever Key
/// changes.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class SellariaLocalize : MonoBehaviour
{
	[SerializeField]
	private string _key;

	public string Key
	{
		get
		{
			return _key;
		}
		set
		{
			_key = value;
			Localize();
		}
	}

	void OnEnable()
	{
		Localize();
	}

	private void Localize()
	{
		if (!string.IsNullOrEmpty(_key))
		{
			GetComponent<UILabel>().text = SellariaLocalization.Instance.GetValue(_key);
		}
	}
}
