using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The play field as the screen shows it during a run: the hero (height, x, how fast he rises or
	/// drops, and whether he is carried, shielded, magnetic, in a bubble or hurt) and every level
	/// object shown in the camera's view (the height of its top, its left and right edges, and what
	/// it does or has undergone), top to bottom, in world units.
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
			state += (bob.IsTransported() ? ", carried" : string.Empty) + (bob.IsShieldActivated() ? ", shielded" : string.Empty)
				+ (bob.IsMagnetActivated() ? ", magnetic" : string.Empty) + (bob.IsInBubble() ? ", in a bubble" : string.Empty) + (bob.IsHurt ? ", hurt" : string.Empty);
			lines.Add(new KeyValuePair<float, string>(hero.y, "Hero " + Number(hero.x) + " " + state + Scene.CostumeShown(bob)));
			foreach (VisualLevelObject levelObject in Object.FindObjectsOfType<VisualLevelObject>())
			{
				// A level object held inside another (the chest's finish line, Plankton on his boss)
				// goes by its own name.
				Transform parent = levelObject.CachedTransform.parent;
				bool held = false;
				for (Transform up = parent; up != null && !held; up = up.parent)
				{
					held = up.GetComponent<LevelObject>() != null;
				}
				SpriteRenderer art = levelObject.GetComponent<SpriteRenderer>();
				if (!levelObject.gameObject.activeInHierarchy || (parent != Level.sInstance.CachedTransform && !held) || (art != null && !art.enabled)
					|| levelObject.GetAbsoluteVisualTop() < camera.GetCameraBottom() || levelObject.GetAbsoluteVisualBottom() > camera.GetCameraTop())
				{
					continue;
				}
				lines.Add(new KeyValuePair<float, string>(levelObject.GetAbsoluteVisualTop(),
					(levelObject is Projectile ? "Projectile" : held ? levelObject.name : levelObject.Type.ToString()) + " " + Number(levelObject.GetAbsoluteVisualLeft()) + ".." + Number(levelObject.GetAbsoluteVisualRight()) + State(levelObject)));
			}
			// A rival's score mark, at the height where the HUD shows it over the field.
			foreach (ScoreMark mark in Object.FindObjectsOfType<ScoreMark>())
			{
				if (mark.gameObject.activeInHierarchy)
				{
					float height = camera.UnityCamera.ScreenToWorldPoint(GameHUD.Instance.UnityCamera.WorldToScreenPoint(mark.CachedTransform.position)).y;
					lines.Add(new KeyValuePair<float, string>(height, "ScoreMark " + mark.ScoreLabel.text));
				}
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

		/// <summary>
		/// A killed enemy; what a platform does that its type does not say (a pattern platform's
		/// behaviours, moving), its width while it shrinks, or that it has crumbled away or broken.
		/// </summary>
		static string State(VisualLevelObject levelObject)
		{
			Enemy enemy = levelObject as Enemy;
			if (enemy != null)
			{
				return enemy.Killed ? " killed" : string.Empty;
			}
			Platform platform = levelObject as Platform;
			if (platform == null)
			{
				return string.Empty;
			}
			if (platform.CollisionObjects.TrueForAll(box => !box.enabled))
			{
				return " crumbled";
			}
			// A broken platform's halves fall away once it breaks.
			if (platform.BehaviourBroken != null && platform.BehaviourBroken.LeftPart.transform.localPosition.y < 0f)
			{
				return " broken";
			}
			StringBuilder state = new StringBuilder();
			foreach (PlatformBehaviour behaviour in platform.GetComponents<PlatformBehaviour>())
			{
				PlatformBehaviourMoving moving = behaviour as PlatformBehaviourMoving;
				if (behaviour.enabled && (moving != null ? moving.SpeedX != 0f || moving.SpeedY != 0f : platform.Type == LevelObject.ObjectType.PlatformBase))
				{
					state.Append(" " + behaviour.GetType().Name.Substring("PlatformBehaviour".Length).ToLowerInvariant());
				}
			}
			// A shrinking platform's width, as a share of its full width.
			if (platform.BehaviourShrinking != null && platform.BehaviourShrinking.enabled)
			{
				state.Append(" width " + Number(platform.CachedTransform.localScale.x));
			}
			return state.ToString();
		}

		static string Number(float value)
		{
			return value.ToString("0.0", CultureInfo.InvariantCulture);
		}
	}
}
