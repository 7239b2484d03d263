// Stand-in for NGUI's UITexture: a widget that shows a whole texture. Nothing is drawn; the widget
// keeps its texture.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] protected Texture _mainTexture;

	public Texture mainTexture
	{
		get { return _mainTexture; }
		set { _mainTexture = value; }
	}
}
