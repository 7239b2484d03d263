// Stand-in for NGUI's UISprite: a widget that shows one sprite of an atlas, by name. Nothing is
// drawn; the sprite keeps its name.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] protected string _spriteName;

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}
}
