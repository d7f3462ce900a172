/*
 * Runs four separate checks: the main menu scene driven through Host, the string-keyed
 * EventDispatcher, the DisplayController pool and Crypt.encrypt. Tests that need the engine call
 * Host.Begin first. Host.Do runs its commands in order and returns the text they printed, and the
 * menu test searches that text for refusals.
 */
using System.Collections.Generic;
using Obnelio.Generics;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MainMenuSlidesToTheLastScreenAndBackAndOnlyTheScreenInViewTakesClicks()
	{
		Host.Begin();
		// Only the first btn_next finds a button. After that slide screen1 is in view, so the
		// second btn_next and btn_arcade find no button and the scene stays screens.
		string output = Host.Do("wait:3", "click:btn_next", "wait:1", "click:btn_next", "wait:1", "click:btn_arcade", "wait:2");
		// A slide moves the screens 3.84 on x, so screen0 ends at -3.84 and screen1 at 0.
		Assert.Equal(-3.84f, Host.Find<Transform>("screen0").position.x, 3);
		Assert.Equal(0f, Host.Find<Transform>("screen1").position.x, 3);
		Assert.Contains("no button btn_next", output);
		Assert.Contains("no button btn_arcade", output);
		Assert.Equal("screens", Application.loadedLevelName);
		// btn_prev slides back, shifting screen1 to 3.84, so its btn_instructions takes no click.
		output = Host.Do("click:btn_prev", "wait:1", "click:btn_instructions", "wait:2");
		Assert.Equal(0f, Host.Find<Transform>("screen0").position.x, 3);
		Assert.Equal(3.84f, Host.Find<Transform>("screen1").position.x, 3);
		Assert.Contains("no button btn_instructions", output);
		output = Host.Do("click:btn_next", "wait:1", "click:btn_instructions", "wait:2");
		Assert.Equal("instructions", Application.loadedLevelName);
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void DispatcherCallsItsListenersWithItselfAsTarget()
	{
		var dispatcher = new EventDispatcher();
		var heard = new List<string>();
		EventHandler first = e => heard.Add("first " + e.type + " " + ReferenceEquals(e.target, dispatcher));
		EventHandler second = e => heard.Add("second " + e.type);
		dispatcher.AddEventListener("load", first);
		dispatcher.AddEventListener("load", second);
		dispatcher.AddEventListener("done", second);
		dispatcher.DispatchEvent(new Obnelio.Generics.Event("load"));
		// Listeners of one type run in the order they were added, and the listener added only for
		// done is not called for load.
		Assert.Equal(new[] { "first load True", "second load" }, heard);

		heard.Clear();
		dispatcher.RemoveEventListener("load", first);
		dispatcher.DispatchEvent(new Obnelio.Generics.Event("load"));
		dispatcher.DispatchEvent(new Obnelio.Generics.Event("other"));
		Assert.Equal(new[] { "second load" }, heard);

		heard.Clear();
		dispatcher.RemoveAllListeners("load");
		dispatcher.DispatchEvent(new Obnelio.Generics.Event("load"));
		dispatcher.DispatchEvent(new Obnelio.Generics.Event("done"));
		Assert.Equal(new[] { "second done" }, heard);

		heard.Clear();
		dispatcher.RemoveAllListeners();
		dispatcher.DispatchEvent(new Obnelio.Generics.Event("done"));
		Assert.Empty(heard);
	}

	[Fact]
	public void DisplayControllerReusesARemovedInstance()
	{
		Host.Begin();
		DisplayController pool = DisplayController.GetInstance();
		GameObject a = pool.Add("label"), b = pool.Add("label");
		Assert.NotSame(a, b);
		// Remove deactivates the instance and keeps it, so the next Add of the same name returns
		// that object active again instead of a new one.
		pool.Remove("label", a);
		Assert.False(a.activeSelf);
		Assert.Same(a, pool.Add("label"));
		Assert.True(a.activeSelf);
		pool.Remove("label");
		Assert.Same(a, pool.Add("label", Vector3.one, Quaternion.identity));
		Assert.Equal(Vector3.one, a.transform.position);
		// With a and b both active again, a third Add has to create a new object.
		GameObject c = pool.Add("label");
		Assert.NotSame(a, c);
		Assert.NotSame(b, c);
	}

	[Fact]
	public void CryptSignsTextWithTheKey()
	{
		Host.Begin();
		Assert.Equal(string.Empty, Crypt.encrypt("", "{\"page\":1}"));
		string signed = Crypt.encrypt("abcd", "{\"page\":1}");
		// A signature is 40 lowercase hex digits, the same for the same inputs and different when
		// either the key or the text changes.
		Assert.Matches("^[0-9a-f]{40}$", signed);
		Assert.Equal(signed, Crypt.encrypt("abcd", "{\"page\":1}"));
		Assert.NotEqual(signed, Crypt.encrypt("abce", "{\"page\":1}"));
		Assert.NotEqual(signed, Crypt.encrypt("abcd", "{\"page\":2}"));
	}
}
