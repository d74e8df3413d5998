using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// Extension methods for GameObjects
	/// </summary>
	public static class GameObjectExtensions
	{
		/// <summary>
		/// Gets a component of a given type, or adds it if it is inexistent.
		/// </summary>
		/// <typeparam name="T">The type of component being looked for.</typeparam>
		/// <param name="gameObject">The gameObject being searched.</param>
		/// <returns>The found or added component.</returns>
		public static T TryGetComponent<T>(this GameObject gameObject) where T : Component
		{
			// This shares its name with Unity's built-in GameObject.TryGetComponent, but this
			// version adds the component when it is missing instead of returning false.
			T result = gameObject.GetComponent<T>();
			if (result)
				return result;
			return gameObject.AddComponent<T>();
		}

		/// <summary>
		/// Gets a component of a given type, or adds it if it is inexistent.
		/// A child type can be specified to allow the script to add a given type.
		/// If child types are not used enough to warrant several method overloads.
		/// </summary>
		/// <typeparam name="TParent">The type of component being parsed.</typeparam>
		/// <typeparam name="TChild">The type of component being added if one is not found.</typeparam>
		/// <param name="gameObject">The gameObject being searched.</param>
		/// <returns>The found or added component.</returns>
		public static TParent TryGetComponent<TParent, TChild>(this GameObject gameObject)
			where TParent : Component
			where TChild : TParent
		{
			TParent result = gameObject.GetComponent<TParent>();
			if (result)
				return result;
			// When TParent is missing, the TChild component is added.
			return gameObject.AddComponent<TChild>();
		}

		/// <summary>
		/// Attempts to get a component of a given type, if it is directly inexistent attempts to get a component of the type to be checked.
		/// That component is then replaced to the provided replacement type.
		/// </summary>
		/// <typeparam name="TReplace">The clean type of component desired.</typeparam>
		/// <typeparam name="TCheck">The dirty type of component.</typeparam>
		/// <param name="gameObject">The gameObject being parsed.</param>
		/// <returns>Returns the component of the replace type.</returns>
		public static TReplace TryReplaceComponent<TReplace, TCheck>(this GameObject gameObject)
			where TReplace : Component
			where TCheck : Component
		{
			TCheck check = gameObject.GetComponent<TCheck>();
			if (check)
			{
				// If the found component is already a TReplace, it is returned unchanged.
				if (check is TReplace)
					return gameObject.GetComponent<TReplace>();
				// DestroyImmediate removes the old component before the new one is added, so types
				// that cannot share one object can replace each other.
				GameObject.DestroyImmediate(check);
				return gameObject.AddComponent<TReplace>();
			}
			return gameObject.AddComponent<TReplace>();
		}

		/// <summary>
		/// Adds a new empty child named name under root and gives it a T.
		/// </summary>
		public static T Add<T>(this GameObject root, string name) where T : Component
		{
			var child = new GameObject(name);
			child.transform.SetParent(root.transform, false);
			return child.AddComponent<T>();
		}

		/// <summary>
		/// Adds a copy of prefab named name under root and returns its T. With addIfMissing a
		/// prefab without T gets one (see TryGetComponent); otherwise such a prefab gives null.
		/// </summary>
		public static T Add<T>(this GameObject root, GameObject prefab, string name, bool addIfMissing = false) where T : Component
		{
			var child = Object.Instantiate(prefab);
			child.transform.SetParent(root.transform, false);
			child.name = name;
			return addIfMissing ? child.TryGetComponent<T>() : child.GetComponent<T>();
		}
	}
}
