using UnityEngine;

/// <summary>
/// Base of the scene's managers: Instance (and its short form I) is the scene's one object of type T,
/// found when first asked for; null when the scene holds none. It never creates one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance {
		get {
			// A destroyed instance compares equal to null under Unity's ==, so it is looked up
			// again. Inactive objects are not found.
			if (_instance == null)
				_instance = (T)FindObjectOfType(typeof(T));
			return _instance;
		}
	}

	public static T I { get { return Instance; } }
}
