/*
 * Lazily resolves one persistent component of type T. The first lookup reuses a single scene
 * instance, or keeps the first of several and destroys the rest, or creates a new GameObject when
 * none exists, and then marks the instance to survive scene loads. Static fields are separate for
 * each T, so every singleton type has its own instance, lock and quit flag. Once the application
 * starts quitting, lookups return null.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private const string s = "<color=magenta>Singleton</color> ";
	protected static T _instance;

    public Singleton()
    {

    }
   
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
					_instance.gameObject.name = "(self singleton)" + typeof (T) ;

					// Удаляем всё, кроме первого, чтоб наверняка был toko1 экземпляр
					for (int i = 1; i < instances.Length; i++)
					{
						Destroy(instances[i].gameObject);
						Debug.Log(s + instances[i].gameObject.name + " destroyed" );
					}
				}


				if (instances.Length == 1)
				{
					_instance = instances[0];
					_instance.gameObject.name = "(self singleton)" + typeof(T);
				}

				if (instances.Length == 0)
				{
					CreateSingleton ();
				}	
			}
            // Runs on every call, not just the first, so the instance persists even when it was
            // found rather than created.
            DontDestroyOnLoad(_instance.gameObject);
			return _instance;
		}
	}

	private static void CreateSingleton () {
		var singletonObject = new GameObject();
		_instance = singletonObject.AddComponent<T>();
		singletonObject.name = "(singleton) " + typeof(T);
		Debug.Log ("<color=magenta>Singleton</color> Create singleton " + typeof (T), _instance);
	}

	private void Awake () {
		if (_instance == null) {
			// GetInstance is called inside the log string, so _instance is assigned before
			// InitOnAwake runs. The hook runs only in the Awake that finds no instance yet.
			Debug.Log ("<color=magenta>Singleton</color> Assign singleton at Awake() " + GetInstance());
			InitOnAwake ();
		}
		
		if (FindObjectsOfType(typeof(T)).Length > 1) {
			Debug.LogWarning ("<color=magenta>Singleton</color> Another active Singleton instance of " + typeof(T) + " already exist - destroy object" + this.GetInstanceID());
			if (_instance != this) {
				Destroy (this.gameObject);
			}
		}
	}

	protected virtual void InitOnAwake () {}

    

    void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
}
