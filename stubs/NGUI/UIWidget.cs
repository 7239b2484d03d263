// Stand-in for NGUI's UIWidget: the base of the drawn UI elements (UILabel, UISprite, UITexture).
// Nothing is drawn; the widget keeps its colour and size.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected int _width = 100;
	[SerializeField] protected int _height = 100;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	/// <summary>
	/// The alpha of color; TweenAlpha fades through it.
	/// </summary>
	internal float alpha
	{
		get { return _color.a; }
		set { _color.a = value; }
	}

	/// <summary>
	/// Size in pixels.
	/// </summary>
	public int width
	{
		get { return _width; }
		set { _width = value < 0 ? 0 : value; }
	}

	public int height
	{
		get { return _height; }
		set { _height = value < 0 ? 0 : value; }
	}

	/// <summary>
	/// Sizes the widget to its source art; there is no art, so the size stays as it is.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
	}
}
