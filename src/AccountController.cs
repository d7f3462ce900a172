/*
 * Signs a player in through a web backend and sends leaderboard, score and badge requests to it
 * from one GameObject that survives scene loads. CheckLogin reads checkLogin.xml next to the
 * game's data path. OnConfigURL takes the login and backend URLs from that file and fetches the
 * login page, and OnLogin stores the returned username in Global.USERNAME. LoadData then posts
 * get_session, and OnSessionKey keeps the user id and the key that later requests pass to
 * Crypt.encrypt for their enc_type field. Requests go through the callback overloads of GET and
 * POST, which raise LOAD and then LOADED or FAILED.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WyrmTale;
using Obnelio.Generics;
using System.Xml;

using System;


public class AccountController : EventDispatcher
{
	/// <summary>
	/// Appended to baseURL for every backend POST. baseURL stays null until OnConfigURL sets it, so
	/// a request made before that posts to this relative path alone.
	/// </summary>
	private const string PHP_URL = "backend/controller/user_ctrl.php";

	/// <summary>
	/// Set by getInstance or by the first Awake to run; later instances leave it unchanged.
	/// </summary>
	private static AccountController __instance;

	/// <summary>
	/// Text shown by OnGUI when Global.DEBUG is set. Log adds one line per message, and an empty
	/// message clears it.
	/// </summary>
	private string m_InGameLog = string.Empty;
	private Vector2 m_Position = Vector2.zero;
	
	private WWW www;

	/// <summary>
	/// Held between a request and its handler: OnConfigURL or OnLogin answers loginCallback, and
	/// OnSessionKey answers dataCallback. A second call before the first is answered overwrites the
	/// stored callback.
	/// </summary>
	private AccountCallback loginCallback;
	private AccountCallback dataCallback;
	private AccountCallback saveCallback;

	/// <summary>
	/// Filled from the get_session response and used as the Crypt.encrypt key for enc_type. It is
	/// set only after LoadData succeeds.
	/// </summary>
	private string securityKey = string.Empty;
	private int userID;

	public int kills;
	public int deaths;


	public string username { get; private set; }
	public string baseURL { get; private set; }
	public string loginURL { get; private set; }

	/// <summary>
	/// Creates a GameObject with this component when none exists. AddComponent runs Awake, which
	/// sets __instance as well.
	/// </summary>
	public static AccountController getInstance ()
	{
		if (__instance == null) 
		{
			__instance = new GameObject ("AccountController").AddComponent<AccountController> ();
		}
		return __instance;
	}

	void OnGUI ()
	{
		if (!Global.DEBUG)
			return;

		// The returned scroll position is stored so the view keeps its offset between frames.
		m_Position = GUILayout.BeginScrollView (m_Position);
		GUILayout.Label (m_InGameLog);
		GUILayout.EndScrollView ();
	}

	void Awake () 
	{
		if (__instance == null)
			__instance = this;

		DontDestroyOnLoad (this.gameObject);
	}

	public void Log (string msg)
	{
		// An empty message clears the log instead of adding a blank line.
		if (msg == string.Empty)
			m_InGameLog = string.Empty;
		else
			m_InGameLog += msg + "\n";
		
		Debug.Log (msg);
	}

	public void CheckLogin (AccountCallback callback)
	{
		loginCallback = callback;

		string path = Application.dataPath;

		switch(path [0])
		{
		case 'C':
		case 'D':
		case 'E':
		case 'F':
		case 'G':
		case 'H':
		case 'I':
			path = "file:///" + path;
			break;
		}

		GET (path + "/checkLogin.xml", new AccountCallback (OnConfigURL));
	}

	public void LoadData (AccountCallback callback)
	{
		// Stored for OnSessionKey, which passes "failed" or "success" to it.
		dataCallback = callback;

		GenerateSessionKey (new AccountCallback (OnSessionKey));
	}


	public void GetLeaderBoards (int page, int limit, int mode, AccountCallback callback)
	{	
		// Any mode other than 0 is sent as multiplayer.
		string data_auth = (mode == 0) ? "arcade" : "multiplayer";

		string auth = string.Empty;

		JSON json = new JSON ();
		json ["page"] = page;
		json ["limit"] = limit;
		json ["mode"] = data_auth;

		// The same serialized string is sent plain as auth and hashed with the session key as
		// enc_type.
		auth = json.serialized;
		
		Dictionary<string, string> post = new Dictionary<string, string> ();
		post.Add ("method", 	"get_leaderboards");
		post.Add ("auth", 		auth);
		post.Add ("enc_type", 	Crypt.encrypt (securityKey, auth));
		
		Log ("GetLeaderBoards");
		Log ("method: get_leaderboards");
		Log ("auth: " + auth);
		Log ("enc_type: " + Crypt.encrypt (securityKey, auth));
		Log ("-------");
		
		POST (baseURL + PHP_URL, post, callback);
	}

	public void SaveArcade (int score, AccountCallback callback)
	{
		// When offline, nothing is sent and callback is never called.
		if (!Global.ONLINE)
			return;

		string auth = string.Empty;

		JSON json = new JSON ();
		json ["username"]	= Global.USERNAME;
		json ["score"] 		= score;

		auth = json.serialized;
		
		Dictionary<string, string> post = new Dictionary<string, string> ();
		post.Add ("method", 	"save_arcade_data");
		post.Add ("auth", 		auth);
		post.Add ("enc_type", 	Crypt.encrypt (securityKey, auth));
		
		Log ("SaveArcade");
		Log ("method: save_arcade_data");
		Log ("auth: " + auth);
		Log ("enc_type: " + Crypt.encrypt (securityKey, auth));
		Log ("enc_type: " + Crypt.encrypt (securityKey, auth));
		Log ("-------");
		
		POST (baseURL + PHP_URL, post, callback);
	}

	/// <summary>
	/// These parameters hide the kills and deaths fields, which stay unchanged.
	/// </summary>
	public void SaveMultiplayer (int kills, int deaths, AccountCallback callback)
	{
		if (!Global.ONLINE)
			return;

		string auth = string.Empty;
		
		JSON json = new JSON ();
		json ["username"] = Global.USERNAME;
		json ["kills"] = kills;
		json ["deaths"] = deaths;
		
		auth = json.serialized;
		
		Dictionary<string, string> post = new Dictionary<string, string> ();
		post.Add ("method", "save_multiplayer_data");
		post.Add ("auth", auth);
		post.Add ("enc_type", Crypt.encrypt (securityKey, auth));
		
		Log ("SaveMultiplayer");
		Log ("method: save_multiplayer_data");
		Log ("auth: " + auth);
		Log ("enc_type: " + Crypt.encrypt (securityKey, auth));
		Log ("-------");
		
		POST (baseURL + PHP_URL, post, callback);
	}

	/// <summary>
	/// The callback may be left out, because WaitForRequest checks for null before calling it.
	/// </summary>
	public void SaveBadge (int badgeID, AccountCallback callback = null)
	{
		if (!Global.ONLINE)
			return;
		
		string auth = string.Empty;
		
		JSON json = new JSON ();
		json ["username"] = Global.USERNAME;
		json ["badge_id"] = badgeID;
		
		auth = json.serialized;
		
		Dictionary<string, string> post = new Dictionary<string, string> ();
		post.Add ("method", "save_badge");
		post.Add ("auth", auth);
		post.Add ("enc_type", Crypt.encrypt (securityKey, auth));
		
		Log ("SaveBadge");
		Log ("method: save_badge");
		Log ("auth: " + auth);
		Log ("enc_type: " + Crypt.encrypt (securityKey, auth));
		Log ("-------");
		
		POST (baseURL + PHP_URL, post, callback);
	}

	/// <summary>
	/// Sends no enc_type, because the key it would need comes from this response.
	/// </summary>
	private void GenerateSessionKey (AccountCallback callback)
	{
		string auth = string.Empty;

		JSON json = new JSON ();
		json ["username"] = Global.USERNAME;

		auth = json.serialized;
		
		Dictionary<string, string> post = new Dictionary<string, string> ();
		post.Add ("method", "get_session");
		post.Add ("auth", auth);
		
		POST (baseURL + PHP_URL, post, callback);
	 }

	private void OnSessionKey (string data)
	{
		// WaitForRequest passes "failed" on a network error, so this is the only failure text
		// checked.
		if (data == "failed")
		{
			dataCallback (data);
		}
		else
		{
			JSON json = new JSON ();
			json.serialized = data;

			// Reads user_id and security_key from the response's data object. For example, a data
			// object with user_id 7 sets userID to 7.
			userID = json.ToJSON ("data").ToInt ("user_id");
			securityKey = json.ToJSON("data").ToString ("security_key");

			Log ("userID:" + userID);

			// dataCallback receives "success", not the response text.
			dataCallback ("success");
		}
	}

	//LOGIN
	private void OnConfigURL (string data)
	{
		if (data == "failed") 
		{
			loginCallback ("failed");
		} 
		else 
		{
			XmlDocument doc = new XmlDocument ();
			// With XmlResolver set to null, LoadXml does not fetch external DTDs or entities.
			doc.XmlResolver = null;
			
			Log ("Config: " + data);
			
			doc.LoadXml (data);

			// Expects a data root with login and backend children, each carrying a url attribute.
			loginURL =  doc.SelectSingleNode ("data/login").Attributes.GetNamedItem ("url").Value;
			baseURL =  doc.SelectSingleNode ("data/backend").Attributes.GetNamedItem ("url").Value;

			Log ("loginURL:" + loginURL);
			Log ("baseURL:" + baseURL);
			Log ("data:" + data);
			
			// Appending the current time as a query string makes each login URL different, so a
			// cached response is not reused.
			GET (loginURL+"?"+DateTime.Now, new AccountCallback(OnLogin)); 
		}
	}

	private void OnLogin (string data)
	{
		if (data == "failed") 
		{
			loginCallback ("failed");
		} 
		else 
		{

			XmlDocument doc = new XmlDocument ();
			doc.XmlResolver = null;

			doc.LoadXml (data);

			string status = doc.SelectSingleNode ("result").Attributes.GetNamedItem ("status").Value;
			string username = string.Empty;

			// Only the exact status SUCCESS keeps a username. Any other status clears it here and
			// in Global.USERNAME.
			if (status == "SUCCESS") 
			{
				username = doc.SelectSingleNode ("result/user").Attributes.GetNamedItem ("username").Value;
				this.username = username;
				Global.USERNAME = username;

			} else {
				username = string.Empty;
				this.username = username;
				Global.USERNAME = username;
			}

			Log ("status:" + status);
			Log ("username:" + username);
			
			// The raw status is passed on, so callers compare it against SUCCESS or failed.
			loginCallback (status);
		}
	}

	//SAMPLE
	private void Sample ()
	{
		//Put value to variable auth
		string auth = "{\"bar\":999,\"foo\":123}";


		//Construct JSON this way if you want to send params:
		JSON json = new JSON ();
		json ["bar"] = 999;
		json ["foo"] = 123;

		//because its JSON convert it to string so it can be sent to php


		auth = json.serialized;

		Debug.Log (auth);


		//Encrypt the auth string

		Debug.Log (Crypt.encrypt ("abcd", auth));

		//Not really useful but you can also deserialized a string then convert it to JSON to so you don't need to manually add each param

		json = new JSON ();
		json.serialized = auth;
	
		Debug.Log (json.ToInt ("bar"));
		Debug.Log (json.ToInt ("foo"));


		//-----------------------------------

		GET ("file:///C:/Users/devuser/Documents/Obnelio/Unity%20Projects/SmartFox/SnowBrawlSFS/WebBuild/checkLogin.xml");
		GET ("http://www.membership-portal.example/membership/auth_do.php");
	}


	//OLD
	private WWW GET (string url)
	{
		DispatchEvent (new AccountEvent (AccountEvent.LOAD));
		
		WWW result = new WWW (url);
		
		StartCoroutine (WaitForRequest (result));
		return result;
	}
	
	private WWW POST(string url, Dictionary<string, string> post)
	{
		DispatchEvent (new AccountEvent (AccountEvent.LOAD));
		
		WWWForm form = new WWWForm();
		
		foreach (KeyValuePair<string, string> pair in post)
		    form.AddField(pair.Key, pair.Value);
		
		WWW result = new WWW(url, form);
		
		StartCoroutine (WaitForRequest (result));
		return result;
	}
	
	private IEnumerator WaitForRequest(WWW www)
	{
	    yield return www;
		
	    // check for errors
	    if (www.error == null)
	    {
			Log("WWW Ok!: " + www.text);
			DispatchEvent (new AccountEvent (AccountEvent.LOADED));
	    } 
	    else 
	    {
			Log("WWW Error!: " + www.error);
			DispatchEvent (new AccountEvent (AccountEvent.FAILED));
	    }    
	}

	//NEW
	private WWW GET (string url, AccountCallback callback)
	{
		// LOAD fires before the request starts; WaitForRequest fires LOADED or FAILED when it
		// ends.
		DispatchEvent (new AccountEvent (AccountEvent.LOAD));

		WWW result = new WWW (url);

		UnityEngine.Debug.Log ("URL "+url+", "+result+", "+callback);

		StartCoroutine (WaitForRequest (result, callback));
		return result;
	}
	
	private WWW POST(string url, Dictionary<string, string> post, AccountCallback callback)
	{
		DispatchEvent (new AccountEvent (AccountEvent.LOAD));
		
		WWWForm form = new WWWForm();
		
		foreach (KeyValuePair<string, string> pair in post)
			form.AddField(pair.Key, pair.Value);
		
		// Giving WWW a form makes the request a POST with form-encoded fields.
		WWW result = new WWW(url, form);
		
		StartCoroutine (WaitForRequest (result, callback));
		return result;
	}
	
	private IEnumerator WaitForRequest(WWW www, AccountCallback callback)
	{
	    // Yielding the WWW suspends the coroutine until the download finishes.
	    yield return www;
		
	    // check for errors
	    if (www.error == null)
	    {
			Log("WWW Ok!: " + www.text);
			// The callback runs before LOADED is dispatched, so listeners see any state the
			// callback has already set.
			if (callback != null)
				callback(www.text);
			DispatchEvent (new AccountEvent (AccountEvent.LOADED));
	    } 
	    else 
	    {
			Log("WWW Error: " + www.error);
			// Errors reach the callback as the literal "failed", which the handlers above test
			// for; the error text itself goes only to Log.
			if (callback != null)
				callback("failed");
			DispatchEvent (new AccountEvent (AccountEvent.FAILED));
	    }    
	}
}
