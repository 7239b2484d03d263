// Stand-in for NGUI's SpringPanel: moves a panel's GameObject towards a target local position,
// quickly at first and slower as it gets close, then stops there. Like NGUI's, it runs on real
// time, whatever Time.timeScale is.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	private Vector3 _target = Vector3.zero;
	// How fast the panel closes in: each second it covers all but e^-strength of the distance left.
	private float _strength = 10f;

	// Closer than this, the panel snaps to the target and the spring stops.
	private const float kSnapDistance = 0.01f;

	void Update()
	{
		float delta = Mathf.Min(Time.unscaledDeltaTime, 1f);
		Transform myTransform = transform;
		float step = 1f - Mathf.Exp(-_strength * delta);
		Vector3 position = Vector3.Lerp(myTransform.localPosition, _target, step);
		if ((position - _target).magnitude <= kSnapDistance)
		{
			position = _target;
			enabled = false;
		}
		myTransform.localPosition = position;
	}

	/// <summary>
	/// Starts moving go towards pos, with the SpringPanel that go has or a new one.
	/// </summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if (spring == null)
		{
			spring = go.AddComponent<SpringPanel>();
		}
		spring._target = pos;
		spring._strength = strength;
		spring.enabled = true;
		return spring;
	}
}
