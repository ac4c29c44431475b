/*
 * Pools surface-impact effects per physics material and lends them out at hit points for a set
 * time. Start pairs each material from Resources "PhysicsMaterials" with an effect prefab from
 * "Effects" whose name carries a pool size and a scale, then pre-instantiates every pool. The
 * public InstantiateEffect overloads find the pool for a surface and take its first object, and a
 * PutBack coroutine returns that object after the recycle time. EffectsInLevel tracks each lent
 * object so that PutAllBack can reclaim them all at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EffectManager : Singleton<EffectManager>
{
	[Serializable]
	public class EffectPooled
	{
		public PhysicMaterial PMaterial;
		public GameObject Reference;
		public List<GameObject> Pool = new List<GameObject>();
		public int PoolSize = 50;
		[Range(.1f, 10)] public float Scale = 2.0f;

		public EffectPooled(PhysicMaterial pmaterial, GameObject reference, int poolsize, float scale)
		{
			PMaterial = pmaterial;
			Reference = reference;
			PoolSize = poolsize;
			Scale = scale;
		}
	}

	[Serializable]
	public class EffectInLevel
	{
		public GameObject _effect;
		/// <summary>
		/// Holds the pool the effect was taken from, so that PutAllBack can return the effect to
		/// the right list.
		/// </summary>
		public List<GameObject> _list;

		public EffectInLevel(GameObject effect, ref List<GameObject> list)
		{
			_effect = effect;
			_list = list;
		}
	}

	private const string d = "EffectManager ";
	public List<EffectPooled> Effects = new List<EffectPooled>();
	// ReSharper disable once InconsistentNaming
	private ParticleSystem particles;
	private List<EffectInLevel> EffectsInLevel = new List<EffectInLevel>();

	private void Start()
	{
		var materials = new List<UnityEngine.Object>();
		var prefabs = new List<UnityEngine.Object>();
		materials.AddRange(Resources.LoadAll("PhysicsMaterials"));
		Debug.Log(d + "Loaded " + materials.Count + " physics materials");
		prefabs.AddRange(Resources.LoadAll("Effects"));
		Debug.Log(d + "Loaded " + prefabs.Count + " effect prefabs");

		Effects.Clear();
		foreach (var o in materials)
		{
			// Takes the first prefab whose name contains the material's name; a material with no
			// matching prefab gets no pool.
			var prefab = prefabs.Find(query => query.name.Contains(o.name)) as GameObject;
			if (prefab == null)
				continue;
			// Prefab names encode settings after underscores: for "Metal_30_1.5", index 1 gives a
			// pool size of 30 and index 2 a scale of 1.5, parsed with the invariant culture so the
			// decimal point reads the same in any locale.
			var poolsize = Convert.ToInt32(prefab.name.Split('_')[1]);
			var scale = Convert.ToSingle(prefab.name.Split('_')[2], System.Globalization.CultureInfo.InvariantCulture);
			Effects.Add(new EffectPooled(o as PhysicMaterial, prefab, poolsize, scale));
		}

		GenerateInstances();
	}

	private void GenerateInstances()
	{
		foreach (var e in Effects)
			GeneratePool(ref e.Reference, ref e.Pool, ref e.PoolSize, ref e.Scale);
	}

	private void GeneratePool(ref GameObject master, ref List<GameObject> pool, ref int poolsize, ref float scale)
	{
		for (var i = 0; i < poolsize; i++)
		{
			var newObj = Instantiate(master);
			DontDestroyOnLoad(newObj);
			newObj.transform.SetParent(gameObject.transform);
			particles = newObj.GetComponent<ParticleSystem>();
			if (particles != null)
			{
				particles.startSize *= scale;
				// Only direct children are visited, and only when the root has a particle system;
				// other effects are scaled through the transform instead.
				foreach (Transform child in newObj.transform)
				{
					particles = child.gameObject.GetComponent<ParticleSystem>();
					if (particles != null)
						particles.startSize *= scale;
				}
			}
			else
				newObj.transform.localScale = new Vector3(scale, scale, scale);
			pool.Add(newObj);
		}
	}

	private void InstantiateEffect(ref List<GameObject> list, Vector3 position, Vector3 normal, Transform parent, float RecycleTime = 3.0f)
	{
		// An empty pool means every instance is still out, so the request is dropped and no effect
		// appears.
		if (list.Count > 0)
		{
			var newObj = list[0];
			newObj.transform.position = position;
			// Points the forward axis along the surface normal.
			newObj.transform.LookAt(normal + position, Vector3.up);
			newObj.transform.SetParent(parent);
			newObj.SetActive(true);
			list.Remove(newObj);
			if (newObj.transform.childCount > 0)
				newObj.transform.GetChild(0).localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
			var instance = new EffectInLevel(newObj, ref list);
			EffectsInLevel.Add(instance);
			StartCoroutine(PutBack(newObj, list, RecycleTime, instance));
		}
	}

	private IEnumerator PutBack(GameObject Effect, List<GameObject> list, float RecycleTime, EffectInLevel instance)
	{
		yield return new WaitForSeconds(RecycleTime);
		Effect.SetActive(false);
		Effect.transform.SetParent(gameObject.transform);
		list.Add(Effect);
		EffectsInLevel.Remove(instance);
	}

	public void PutAllBack()
	{
		Debug.Log(d + "Cleanup " + EffectsInLevel.Count + " Effects");

		// Stopping the PutBack coroutines first keeps them from later adding an object that this
		// loop has already returned, which would put it in its pool twice.
		StopAllCoroutines();
		for (var i = 0; i < EffectsInLevel.Count; i++)
		{
			EffectsInLevel[i]._effect.SetActive(false);
			EffectsInLevel[i]._effect.transform.SetParent(gameObject.transform);
			EffectsInLevel[i]._list.Add(EffectsInLevel[i]._effect);
		}
		EffectsInLevel.Clear();
	}

	public void InstantiateEffect(PhysicMaterial surface, Vector3 position, Vector3 normal, Transform parent = null)
	{
		for (var i = 0; i < Effects.Count; i++)
			if (Effects[i].PMaterial != null && surface == Effects[i].PMaterial)
			{
				InstantiateEffect(ref Effects[i].Pool, position, normal, parent);
				break;
			}
	}

	public void InstantiateEffect(PhysicMaterial surface, Vector3 position, Vector3 normal, Transform parent, float RecycleTime)
	{
		for (var i = 0; i < Effects.Count; i++)
			if (Effects[i].PMaterial != null && surface == Effects[i].PMaterial)
			{
				InstantiateEffect(ref Effects[i].Pool, position, normal, parent, RecycleTime);
				break;
			}
	}
}
