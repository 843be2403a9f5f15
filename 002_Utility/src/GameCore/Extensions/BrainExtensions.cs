using Holoville.GameCore.Interfaces;
using UnityEngine;

namespace Holoville.GameCore.Extensions
{
	/// <summary>
	/// <see cref="IBrain"/> extensions
	/// </summary>
	public static class BrainExtensions
	{
		/// <summary>
		/// Creates an instance of the given system and initializes it.
		/// </summary>
		public static T InstantiateSystem<T>(this IBrain brain) where T : ISystem,new()
		{
			// Init runs before the system is returned, so callers always get an initialized
			// instance.
			T system = new T();
			system.Init();
			return system;
		}

		/// <summary>
		/// Instantiates a new system as a component of a new gameobject, 
		/// and initializes it.
		/// </summary>
		/// <param name="brain">Extended instance</param>
		/// <param name="dontDestroyOnLoad">If <c>TRUE</c> the system 
		/// won't be destroyed on scene LoadLevel</param>
		/// <param name="parent">If not NULL will be
		/// assigned to the specified transform</param>
		/// <param name="systemResourcePath">If NULL the New game 
		/// object will be instantiated as new empty object, 
		/// otherwise it will be instantiated from the Resources 
		/// prefabs folder</param>
		public static T InstantiateSystemComponent<T>(this IBrain brain, bool dontDestroyOnLoad,
													  Transform parent = null, string systemResourcePath = null)
			where T : Component, ISystem
		{
			GameObject go;
			if (systemResourcePath != null) {
				// The prefab at this path must carry a T component, because GetComponent<T> below
				// relies on it.
				go = Object.Instantiate(Resources.Load(systemResourcePath)) as GameObject;
				go.name = "- " + typeof (T).Name;
			} else {
				// Passing typeof(T) adds the component when the object is created.
				go = new GameObject("- " + typeof (T).Name, typeof (T));
			}
			if (dontDestroyOnLoad) Object.DontDestroyOnLoad(go);
			if (parent != null) go.transform.parent = parent;
			T system = go.GetComponent<T>();
			system.Init();
			return system;
		}
	}
}
