/*
 * Loads a queue of URLs with WWW requests in batches of up to maxSimultaneous and reports progress
 * through LoaderEvent dispatches. Add fills url, which keeps the order, and list, which maps each
 * URL to its request and holds null until that load starts. Start launches the first batch and the
 * Progress poll. Each finished Load counts itself and calls LoadNext, which starts the next batch
 * once the whole batch is done, or sends LOADED_ALL once every URL has loaded. Example: 5 URLs
 * with maxSimultaneous 2 give batches 0-1, 2-3, then 4 alone.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Obnelio;
using Obnelio.Generics;

public class ExternalLoader : EventDispatcher{

	private bool 	_isStart;
	private bool 	_isPause;
	private bool	_isLoad;

	private int 	_simultaneousCount;
	private int 	_loadCount;

	public int maxSimultaneous = 1;

	public List<string> url{private set; get;}

	public Dictionary<string, WWW> list {private set; get;}
	public WWW				current{private set; get;}
	public float			progress{private set; get;}
	public float			progressAll{private set; get;}

	public void			Add(string url){
		if (list == null) list = new Dictionary<string, WWW>();
		if (this.url == null) this.url = new List<string>();
		this.url.Add(url);
		// URLs must be unique, because Dictionary.Add throws on a key that is already present.
		list.Add(url, null);
	}
	
	public void			Remove(string url){
		list.Remove(url);
		this.url.Remove(url);
	}
	
	public void			Start(){
		// Stop leaves _loadCount as it is, so calling Start after Stop carries on from the next
		// unloaded index; only Clear resets it to 0.
		if (_isStart) return;
		_isStart = true;
		_isPause = false;
		_simultaneousCount = 0;
		LoadSimulteneous(_loadCount, _loadCount + maxSimultaneous);
		// Progress is started after the batch because each Load sets _isLoad on its first run, and
		// the Progress loop ends at once while _isLoad is false.
		StartCoroutine("Progress");
	}
	
	public void			Pause(){
		// Requests already in flight keep running; only the LoadNext call that follows each one
		// finishing is skipped.
		_isPause = true;
	}
	
	public void			Resume(){
		if (!_isPause) return;
		_isPause = false;
		LoadNext();
	}
	
	public void			Stop(){
		_isStart = false;
		_isPause = false;
		_isLoad =  false;
		
		StopCoroutine("Load");
		StopCoroutine("Progress");
		if (current != null) current.Dispose ();
	}
	
	
	public void			Clear(){
		_isStart = false;
		_isPause = false;
		_loadCount = 0;
		_isLoad =  false;

		StopCoroutine("Load");
		StopCoroutine("Progress");
		if (current != null) current.Dispose ();
		list.Clear ();
		url.Clear ();
	}

	private void LoadSimulteneous(int start, int  end){
		if (end > url.Count) end = url.Count;
		for (int i = start; i < end; i++) {
			LoadTexture(url[i]);
		}
	}

	/// <summary>
	/// When the finished loads counted in Load reach maxSimultaneous the next batch starts.
	/// </summary>
	private void LoadNext(){
		if (_loadCount >= list.Count) {
			_isLoad = false;
			StopCoroutine("Progress");
			DispatchEvent( new LoaderEvent(LoaderEvent.LOADED_ALL, list));
		}else if (_simultaneousCount >= maxSimultaneous) {
			_simultaneousCount = 0;
			LoadSimulteneous(_loadCount, _loadCount + maxSimultaneous);
		}
	}

	public void LoadTexture(string url) {
		StartCoroutine("Load", url);
	}

	private IEnumerator Load(string url) {
		_isLoad = true;
		// Each URL's request is made here, when its load starts (Add only reserves its place), and
		// current always holds the last request started.
		WWW www = list[url] = current = new WWW(url);

		DispatchEvent( new LoaderEvent(LoaderEvent.LOAD, www));
		yield return www;
		_loadCount ++;
		DispatchEvent( new LoaderEvent(LoaderEvent.LOADED, www));
		_simultaneousCount ++;
		if (!_isPause) LoadNext();
	}

	private IEnumerator Progress() {
		while (_isLoad) {
			yield return new WaitForSeconds(0.1f);
			float p = current.progress;
			if (progress != p){
				progress = p;
				// Done fraction excludes the request still in flight. Example: 3 loaded out of 10
				// gives 0.3.
				progressAll = (float)_loadCount / list.Count;
				DispatchEvent( new LoaderEvent(LoaderEvent.PROGRESS, progress));
				DispatchEvent( new LoaderEvent(LoaderEvent.PROGRESS_ALL, progressAll));
			}
		}
	}
}
