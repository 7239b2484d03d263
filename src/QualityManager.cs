using UnityEngine;

/// <summary>
/// Picks the HD or SD art from the screen size: screens at least HDWidth pixels wide are HD.
/// </summary>
public class QualityManager : MonoBehaviour
{
	public static QualityManager Instance;

	public int HDWidth = 640;

	public bool IsHD
	{
		get
		{
			return Screen.width >= HDWidth;
		}
	}

	void Awake()
	{
		Instance = this;
	}
}
