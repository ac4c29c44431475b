/*
 * Same lazy lookup as the persistent singleton, but the instance is never marked to survive scene
 * loads, so it lives and dies with its scene. After it is destroyed, Unity's overloaded null
 * comparison treats the stale static reference as null, and the next GetInstance finds or creates
 * a fresh one. There is no initialisation hook, and lookups return null once the application is
 * quitting.
 */
using UnityEngine;

public class SingletonTemporary<T> : MonoBehaviour where T : MonoBehaviour
{
	private const string s = "<color=magenta>SingletonTemporary</color> ";
	protected static T _instance;
    public SingletonTemporary()
    {

    }
    /// <summary>
    /// Because these fields are static in a generic class, the lock and the quit flag exist once
    /// per T and are shared with no other singleton type.
    /// </summary>
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;
    public static T GetInstance()
    {
        if (applicationIsQuitting)
        {
            return null;
        }
        lock (_lock)
		{
			if (_instance == null)
			{
				// Ищем существующий экземпляр.
				var instances = FindObjectsOfType(typeof(T)) as T[];

				if (instances.Length > 1)
				{
					// Проблема во время работы - Singleton-ов больше, чем допускается
					Debug.LogErrorFormat (s + "Something went really wrong - there should never be more " +
						"than 1 singleton instance! Reopening the scene might fix it.");
					
					_instance = instances[0];
					_instance.gameObject.name = "(self singleton temp)"  + typeof (T);

					// Удаляем всё, кроме первого, чтоб наверняка был toko1 экземпляр
					for (int i = 1; i < instances.Length; i++)
					{						
						Destroy(instances[i].gameObject);
						Debug.Log(s + instances[i].gameObject.name + " destroyed" );
					}
				}
			
				if (instances.Length == 1) {
					_instance = instances[0];
					_instance.gameObject.name = "(self singleton temp)" + typeof(T);
					}
						
				if (instances.Length == 0)
				{
					CreateSingleton ();
				}
			}

			return _instance;
		}
	}

	private static void CreateSingleton () {
		var singletonObject = new GameObject();
		_instance = singletonObject.AddComponent<T>();
		singletonObject.name = "(singleton temp) " + typeof(T);		
		Debug.Log ("<color=magenta>SingletonTemporary</color> Create singleton " + typeof (T), _instance);
	}

	private void Awake () {
		if (_instance == null) {
			Debug.Log ("<color=magenta>SingletonTemporary</color> Assign singleton temp at Awake() " + GetInstance());
		}
		
		// A duplicate that is not the resolved instance removes its whole GameObject, so any other
		// components on it go too.
		if (FindObjectsOfType(typeof(T)).Length > 1) {
			Debug.LogWarning ("<color=magenta>SingletonTemporary</color> Another active Singleton instance of " + typeof(T) + " already exist - destroy object" + this.GetInstanceID());
			if (_instance != this) {
				Destroy (this.gameObject);
			}
		}
	}
    void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
}
