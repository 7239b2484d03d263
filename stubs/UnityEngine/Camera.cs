// Stand-in for the Unity engine's UnityEngine.Camera: an orthographic camera looking along +z from its
// transform's position (its rotation is not taken into account), over the whole screen.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private float _orthographicSize = 5f;

		/// <summary>
		/// Half the height of the view, in world units.
		/// </summary>
		public float orthographicSize { get { return _orthographicSize; } set { _orthographicSize = value; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public void Render()
		{
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(
				(position.x - eye.x) / (2f * _orthographicSize * aspect) + 0.5f,
				(position.y - eye.y) / (2f * _orthographicSize) + 0.5f,
				position.z - eye.z);
		}

		/// <summary>
		/// Pixels from the bottom left corner; z is the distance in front of the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(
				eye.x + (position.x / Screen.width - 0.5f) * 2f * _orthographicSize * aspect,
				eye.y + (position.y / Screen.height - 0.5f) * 2f * _orthographicSize,
				eye.z + position.z);
		}

		/// <summary>
		/// A ray from the screen point on the camera's plane, straight ahead along +z.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
		}
	}
}
