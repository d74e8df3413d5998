using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// Extension methods for Components.
	/// Utilizes the gameobject extension methods.
	/// </summary>
	public static class ComponentExtensions
	{
		/// <summary>
		/// Gets a component of a given type, or adds it if it is inexistent.
		/// </summary>
		/// <typeparam name="T">The type of component being looked for.</typeparam>
		/// <param name="component">The component which contains the gameobject being searched.</param>
		/// <returns>The found or added component.</returns>
		public static T TryGetComponent<T>(this Component component) where T : Component
			=> component.gameObject.TryGetComponent<T>();

		/// <summary>
		/// Gets a component of a given type, or adds it if it is inexistent.
		/// A child type can be specified to allow the script to add a given type.
		/// If child types are not used enough to warrant several method overloads.
		/// </summary>
		/// <typeparam name="TParent">The type of component being parsed.</typeparam>
		/// <typeparam name="TChild">The type of component being added if one is not found.</typeparam>
		/// <param name="component">The component which contains the gameobject being searched.</param>
		/// <returns>The found or added component.</returns>
		public static TParent TryGetComponent<TParent, TChild>(this Component component) where TParent : Component where TChild : TParent
			=> component.gameObject.TryGetComponent<TParent, TChild>();

		/// <summary>
		/// Attempts to get a component of a given type, if it is directly inexistent attempts to get a component of the type to be checked.
		/// </summary>
		/// <typeparam name="TReplace">The clean type of component desired.</typeparam>
		/// <typeparam name="TCheck">The dirty type of component.</typeparam>
		/// <param name="component">The component being parsed.</param>
		/// <returns>Returns the component of the replace type.</returns>
		public static TReplace TryReplaceComponent<TReplace, TCheck>(this Component component) where TReplace : Component where TCheck : Component
			=> component.gameObject.TryReplaceComponent<TReplace, TCheck>();
	}
}
