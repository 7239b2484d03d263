// Stand-in for NGUI's UILabel: a text widget. Nothing is drawn; the label keeps its text and the
// colour of its outline/shadow effect.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] protected string _text = string.Empty;
	[SerializeField] protected Color _effectColor = Color.black;

	/// <summary>
	/// Never null: null is kept as an empty string.
	/// </summary>
	public string text
	{
		get { return _text; }
		set { _text = value == null ? string.Empty : value; }
	}

	public Color effectColor
	{
		get { return _effectColor; }
		set { _effectColor = value; }
	}
}
