/*
 * Keeps one lazily created shared instance that loads prefabs from Resources once per path and
 * pools copies of them. Add hands back an inactive pooled copy when one is free for the key, and
 * otherwise creates a new one; either way the copy is recorded in that key's active list. Remove
 * deactivates a copy and moves it to the key's free list, or destroys it when the key has no
 * active list. Keys are either resource path strings or prefab GameObjects, and both kinds share
 * the same two dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayController {

	private static DisplayController __instance;
	/// <summary>
	/// Loaded prefabs by resource path, filled on first request and reused by Instantiate(string)
	/// and by the path overloads of Add.
	/// </summary>
	private Dictionary<string, GameObject> _resources;

	/// <summary>
	/// Active copies per key. A free list for a key is only created by Remove after this dictionary
	/// already holds that key, so the reuse branches of Add can index _cache[key] without checking.
	/// </summary>
	private Dictionary<object, List<GameObject>> _cache;
	private Dictionary<object, List<GameObject>> _free;

	public DisplayController() {
		_cache = new Dictionary<object, List<GameObject>>();
		_free = new Dictionary<object, List<GameObject>>();
		_resources = new Dictionary<string, GameObject>();
	}

	public static DisplayController GetInstance()
	{
		if(__instance == null) {
			__instance = new DisplayController();
		}
		return __instance;
	}

	/// <summary>
	/// Creates a copy that is not tracked; neither pool dictionary is touched.
	/// </summary>
	public GameObject Instantiate(string path) {
		if(!_resources.ContainsKey(path)) {
			_resources.Add(path, Resources.Load(path, typeof(GameObject)) as GameObject);
		}
		return (Object.Instantiate(_resources[path]) as GameObject);
	}

	public GameObject Instantiate(GameObject obj) {
		return (Object.Instantiate(obj) as GameObject);
	}

	/// <summary>
	/// Reuses the last entry of the free list, last in and first out: with three free copies, index
	/// 2 is taken, reactivated and moved back to the active list.
	/// </summary>
	public GameObject Add(string path) {
		bool hasFree = false;
		int n = 0;
		if(_free.ContainsKey(path)) {
			n = _free[path].Count;
			if(n > 0) {
				hasFree = true;
			}
		}
		if(hasFree) {
			GameObject obj = _free[path][n-1];
			_free[path].Remove(obj);
			obj.SetActive(true);
			_cache[path].Add(obj);
			return obj;
		}
		// Reached when the key has no free list or its free list is empty, so a new copy is made.
		if(!_resources.ContainsKey(path)) {
			_resources.Add(path, Resources.Load(path, typeof(GameObject)) as GameObject);
		}
		GameObject o = (Object.Instantiate(_resources[path]) as GameObject);
		if (!_cache.ContainsKey(path)){
			_cache.Add(path, new List<GameObject>());
		}
		_cache[path].Add(o);
		return o;
	}

	/// <summary>
	/// Same pooling as Add(path); position and rotation are set on both a reused copy and a new
	/// one.
	/// </summary>
	public GameObject Add(string path, Vector3 position, Quaternion rotation) {
		bool hasFree = false;
		int n = 0;
		if(_free.ContainsKey(path)) {
			n = _free[path].Count;
			if(n > 0) {
				hasFree = true;
			}
		}
		if(hasFree) {
			GameObject obj = _free[path][n-1];
			_free[path].Remove(obj);
			obj.SetActive(true);
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			_cache[path].Add(obj);
			return obj;
		}
		if(!_resources.ContainsKey(path)) {
			_resources.Add(path, Resources.Load(path, typeof(GameObject)) as GameObject);
		}
		GameObject o = (Object.Instantiate(_resources[path]) as GameObject);
		o.transform.position = position;
		o.transform.rotation = rotation;
		if (!_cache.ContainsKey(path)){
			_cache.Add(path, new List<GameObject>());
		}
		_cache[path].Add(o);
		return o;
	}

	/// <summary>
	/// Pools by prefab reference instead of by path, with no Resources lookup.
	/// </summary>
	public GameObject Add(GameObject obj) {
		bool hasFree = false;
		int n = 0;
		if(_free.ContainsKey(obj)) {
			n = _free[obj].Count;
			if(n > 0) {
				hasFree = true;
			}
		}
		if(hasFree) {
			GameObject o = _free[obj][n-1];
			_free[obj].Remove(o);
			o.SetActive(true);
			_cache[obj].Add(o);
			return o;
		}
		GameObject i = (Object.Instantiate(obj) as GameObject);
		if (!_cache.ContainsKey(obj)){
			_cache.Add(obj, new List<GameObject>());
		}
		_cache[obj].Add(i);
		return i;
	}

	public GameObject Add(GameObject obj, Vector3 position, Quaternion rotation) {
		bool hasFree = false;
		int n = 0;
		if(_free.ContainsKey(obj)) {
			n = _free[obj].Count;
			if(n > 0) {
				hasFree = true;
			}
		}
		if(hasFree) {
			GameObject o = _free[obj][n-1];
			_free[obj].Remove(o);
			o.SetActive(true);
			o.transform.position = position;
			o.transform.rotation = rotation;
			_cache[obj].Add(o);
			return o;
		}
		GameObject i = (Object.Instantiate(obj, position, rotation) as GameObject);
		if (!_cache.ContainsKey(obj)){
			_cache.Add(obj, new List<GameObject>());
		}
		_cache[obj].Add(i);
		return i;
	}

	/// <summary>
	/// Looks up obj itself as the key, so only an object registered as a key is pooled; anything
	/// else is destroyed.
	/// </summary>
	public void Remove(GameObject obj) {
		if(_cache.ContainsKey(obj)) {
			obj.SetActive(false);
			_cache[obj].Remove(obj);
			if(!_free.ContainsKey(obj)) {
				_free.Add(obj, new List<GameObject>());
			}
			_free[obj].Add(obj);
		} else {
			GameObject.Destroy(obj);
		}
	}

	/// <summary>
	/// Returns obj to the pool of key; if key was never used with Add, the object is destroyed
	/// instead.
	/// </summary>
	public void Remove(string key, GameObject obj) {
		if(_cache.ContainsKey(key)) {
			obj.SetActive(false);
			_cache[key].Remove(obj);
			if(!_free.ContainsKey(key)) {
				_free.Add(key, new List<GameObject>());
			}
			_free[key].Add(obj);
		} else {
			GameObject.Destroy(obj);
		}
	}

	/// <summary>
	/// Deactivates the most recently added active copy of key; does nothing when the key is unknown
	/// or has no active copies.
	/// </summary>
	public void Remove(string key) {
		if(_cache.ContainsKey(key)) {
			int n = _cache[key].Count;
			if(n > 0) {
				GameObject obj = _cache[key][n - 1];
				obj.SetActive(false);
				_cache[key].Remove(obj);
				if(!_free.ContainsKey(key)) {
					_free.Add(key, new List<GameObject>());
				}
				_free[key].Add(obj);
			}
		}
	}

}
