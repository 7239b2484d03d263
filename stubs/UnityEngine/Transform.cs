// Stand-in for the Unity engine's UnityEngine.Transform: local position, rotation and scale, the parent
// and the ordered children, and the world values composed through the whole parent chain.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[SerializeField] private Vector3 _localPosition;
		[SerializeField] private Quaternion _localRotation = Quaternion.identity;
		[SerializeField] private Vector3 _localScale = Vector3.one;
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale, as Unity 4 does.
		/// </summary>
		public Transform parent { get { return _parent; } set { SetParent(value); } }

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, where
			// Unity throws its own UnityException.
			return _children[index];
		}

		/// <summary>
		/// Finds a direct child by name, or a descendant by a path such as "a/b"; inactive ones too.
		/// </summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current._children)
				{
					if (child._gameObject._name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 position { get { return (object)_parent == null ? _localPosition : _parent.TransformPoint(_localPosition); } set { _localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); } }
		public Quaternion rotation { get { return (object)_parent == null ? _localRotation : _parent.rotation * _localRotation; } set { _localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; } }

		/// <summary>
		/// The scales multiplied along the chain; like the engine's, only exact without skew.
		/// </summary>
		public Vector3 lossyScale { get { return (object)_parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return (object)_parent == null ? local : _parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Matrix4x4 inverse = Matrix4x4.InverseTRS(_localPosition, _localRotation, _localScale);
				return (object)_parent == null ? inverse : inverse * _parent.worldToLocalMatrix;
			}
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, position);
			return (object)_parent == null ? local : _parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 local = (object)_parent == null ? position : _parent.InverseTransformPoint(position);
			Vector3 unrotated = Quaternion.Inverse(_localRotation) * (local - _localPosition);
			return new Vector3(Divide(unrotated.x, _localScale.x), Divide(unrotated.y, _localScale.y), Divide(unrotated.z, _localScale.z));
		}

		/// <summary>
		/// Rotates around an axis given in local space.
		/// </summary>
		public void Rotate(Vector3 axis, float angle)
		{
			_localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
		}

		private void SetParent(Transform newParent)
		{
			if ((object)newParent == (object)_parent)
			{
				return;
			}
			for (Transform t = newParent; (object)t != null; t = t._parent)
			{
				if ((object)t == (object)this)
				{
					Debug.LogError("Cannot make " + name + " a child of its own descendant.");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = _gameObject.activeInHierarchy;

			if ((object)_parent != null)
			{
				_parent._children.Remove(this);
			}
			_parent = newParent;
			if ((object)newParent != null)
			{
				newParent._children.Add(this);
			}

			position = worldPosition;
			rotation = worldRotation;
			Vector3 parentScale = (object)newParent == null ? Vector3.one : newParent.lossyScale;
			_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));

			if (wasActive != _gameObject.activeInHierarchy)
			{
				_gameObject.PropagateActivation();
			}
		}

		private static float Divide(float value, float by)
		{
			return by == 0f ? 0f : value / by;
		}
	}
}
