// Stand-in for Unity's Transform and RectTransform: the object tree with sibling order (no layout, nothing drawn).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Quaternion rotation => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
		public Vector3 InverseTransformDirection(Vector3 direction) => rotation.Inverse() * direction;

		public void SetParent(Transform newParent) => SetParent(newParent, true);
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Attach(newParent);
			Host.Refresh(gameObject);
		}

		// Moves this object under newParent (or to the scene root) without life cycle calls.
		internal void Attach(Transform newParent)
		{
			if (parentTransform is null) Host.roots.Remove(gameObject); else parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent is null) Host.roots.Add(gameObject); else newParent.children.Add(this);
		}

		// A RectTransform replacing this Transform keeps its place in the tree.
		internal void TakeOver(Transform old)
		{
			parentTransform = old.parentTransform;
			if (parentTransform is not null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform c in children) c.parentTransform = this;
			localRotation = old.localRotation;
			old.destroyed = true;
			Host.Components.Remove(old);
		}

		IList Siblings => parentTransform is null ? Host.roots : parentTransform.children;
		public void SetSiblingIndex(int index)
		{
			IList list = Siblings;
			object self = parentTransform is null ? gameObject : this;
			list.Remove(self);
			list.Insert(index < 0 ? 0 : index > list.Count ? list.Count : index, self);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 offsetMin, offsetMax;
	}
}
