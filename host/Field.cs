using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The play field as the screen shows it during a run: the hero (height, x, and how fast he rises
	/// or drops) and every level object in the camera's view (the height of its top, its left and
	/// right edges), top to bottom, in world units.
	/// </summary>
	public static class Field
	{
		public static string Show()
		{
			GameManager manager = GameManager.sInstance;
			GameCamera camera = GameCamera.sInstance;
			if (manager == null || camera == null || manager.Bob == null || !manager.Bob.gameObject.activeInHierarchy)
			{
				return string.Empty;
			}

			List<KeyValuePair<float, string>> lines = new List<KeyValuePair<float, string>>();
			Bob bob = manager.Bob;
			Vector3 hero = bob.CachedTransform.position;
			string state = bob.Killed ? "dead" : bob.Falling ? "falling off" : (bob.Velocity.y > 0f ? "rising " : "dropping ") + Number(Mathf.Abs(bob.Velocity.y)) + "/s";
			lines.Add(new KeyValuePair<float, string>(hero.y, "Hero " + Number(hero.x) + " " + state));
			foreach (VisualLevelObject levelObject in Object.FindObjectsOfType<VisualLevelObject>())
			{
				if (!levelObject.gameObject.activeInHierarchy || levelObject.CachedTransform.parent != Level.sInstance.CachedTransform
					|| levelObject.GetAbsoluteVisualTop() < camera.GetCameraBottom() || levelObject.GetAbsoluteVisualBottom() > camera.GetCameraTop())
				{
					continue;
				}
				lines.Add(new KeyValuePair<float, string>(levelObject.GetAbsoluteVisualTop(),
					(levelObject is Projectile ? "Projectile" : levelObject.Type.ToString()) + " " + Number(levelObject.GetAbsoluteVisualLeft()) + ".." + Number(levelObject.GetAbsoluteVisualRight())));
			}
			lines.Sort((a, b) => b.Key.CompareTo(a.Key));

			StringBuilder text = new StringBuilder();
			text.AppendLine("  Field " + Number(camera.GetCameraLeft()) + ".." + Number(camera.GetCameraRight()) + " x " + Number(camera.GetCameraBottom()) + ".." + Number(camera.GetCameraTop()) + ":");
			foreach (KeyValuePair<float, string> line in lines)
			{
				text.AppendLine("    " + Number(line.Key) + " " + line.Value);
			}
			return text.ToString();
		}

		static string Number(float value)
		{
			return value.ToString("0.0", CultureInfo.InvariantCulture);
		}
	}
}
