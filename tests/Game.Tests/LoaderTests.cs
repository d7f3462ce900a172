/*
 * Tests ExternalLoader, set to load at most two URLs at once, over five small temp files,
 * recording its LOAD, LOADED and LOADED_ALL events in a log. The loader is built in each test by
 * Loader, which can also attach a callback on LOADED so that a test can pause or stop the loader
 * while it is firing events. The last test starts the AtlasTest scene and checks the texture
 * mapping and the playback of its button and clip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Event = Obnelio.Generics.Event;
using UnityEngine;
using Xunit;

/// <summary>The batch loader as a caller drives it, and the atlas test scene.</summary>
public class LoaderTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so these lists start empty every time.
	/// </summary>
	readonly List<string> log = new List<string>();
	readonly List<string> urls = new List<string>();
	Dictionary<string, WWW> all;
	ExternalLoader loader;

	/// <summary>A fresh engine and a loader (batches of two) holding five temp files as its URLs; the log names each event.</summary>
	void Loader(Action<Event> onLoaded = null)
	{
		Host.Begin("AtlasTest");
		string dir = Directory.CreateTempSubdirectory("loader").FullName;
		for (int i = 0; i < 5; i++)
		{
			string path = Path.Combine(dir, "f" + i + ".txt");
			File.WriteAllText(path, "data" + i);
			urls.Add(i % 2 == 0 ? new Uri(path).AbsoluteUri : path);
		}
		loader = new GameObject("loader").AddComponent<ExternalLoader>();
		loader.maxSimultaneous = 2;
		foreach (string u in urls) loader.Add(u);
		loader.AddEventListener(LoaderEvent.LOAD, e => log.Add("load " + Name(e)));
		loader.AddEventListener(LoaderEvent.LOADED, e => { log.Add("loaded " + Name(e)); if (onLoaded != null) onLoaded(e); });
		loader.AddEventListener(LoaderEvent.LOADED_ALL, e => { log.Add("all"); all = (Dictionary<string, WWW>)e.data; });
	}

	string Name(Event e)
	{
		// Gives "f-1" when a url does not match any entry in urls.
		return "f" + urls.IndexOf(((WWW)e.data).url);
	}

	[Fact]
	public void LoadsInBatchesThenReportsEveryResultOnce()
	{
		Loader();
		Host.Do("wait:1");
		// Each batch starts both loads, reports both, and only then starts the next batch; the
		// single f4 makes up the last batch.
		Assert.Equal(new[] {
			"load f0", "load f1", "loaded f0", "loaded f1", "load f2", "load f3", "loaded f2", "loaded f3",
			"load f4", "loaded f4", "all" }, log);
		Assert.Equal(Enumerable.Range(0, 5).Select(i => "data" + i), urls.Select(u => all[u].text));
		Assert.All(all.Values, w => Assert.Null(w.error));
	}

	[Fact]
	public void PauseInTheFirstLoadOfABatchHoldsTheRestUntilResume()
	{
		// Pausing inside f0's LOADED still lets f1, already started in the same batch, finish,
		// which gives four log entries and progress of 2 of 5, or 0.4.
		Loader(e => { if (Name(e) == "f0") loader.Pause(); });
		float done = -1;
		loader.AddEventListener(LoaderEvent.PROGRESS_ALL, e => done = (float)e.data);
		Host.Do("wait:1");
		Assert.Equal(4, log.Count);
		Assert.Equal(2f / 5, done);
		loader.Resume();
		Host.Do("wait:1");
		Assert.Equal(new[] { "load f2", "load f3", "loaded f2", "loaded f3", "load f4", "loaded f4", "all" }, log.Skip(4));
	}

	[Fact]
	public void StartAfterStopInTheFirstLoadLoadsEveryUrlOnce()
	{
		// Stopping inside f0's LOADED drops f1's result; Start then loads f1 again with f2 and
		// never repeats f0, so every URL is reported once.
		Loader(e => { if (Name(e) == "f0") loader.Stop(); });
		Host.Do("wait:1");
		Assert.Equal(new[] { "load f0", "load f1", "loaded f0" }, log);
		log.Clear();
		loader.Start();
		Host.Do("wait:1");
		Assert.Equal(new[] { "load f1", "load f2", "loaded f1", "loaded f2", "load f3", "load f4", "loaded f3", "loaded f4", "all" }, log);
	}

	[Fact]
	public void StopBeforeAnyLoadLeavesTheLoaderToStart()
	{
		Loader();
		// Stopping before the first frame has no effect, and all 11 events still arrive.
		loader.Stop();
		Host.Do("wait:1");
		Assert.Equal(11, log.Count);
		Assert.Equal("all", log.Last());
	}

	[Fact]
	public void AtlasTestSceneInitialisesAndPlaysItsButtonAndClip()
	{
		Host.Run("AtlasTest", null, "wait:0.5");
		Button button = Host.Find<Button>("button");
		MovieClip mc = Host.Find<MovieClip>("mc");
		// One 64-pixel cell of a 4096-pixel atlas is 0.015625 of the texture; the y offset of 1
		// minus that puts the first cell at the top, since texture coordinates start at the
		// bottom.
		float frame = 64f / 4096;
		Assert.NotNull(button.renderer.material.mainTexture);
		Assert.Equal(new Vector2(frame, frame), button.renderer.material.mainTextureScale);
		Assert.Equal(new Vector2(0, 1 - frame), button.renderer.material.mainTextureOffset);
		Assert.Equal(300, mc.totalFrames);
		Assert.True(mc.isPlaying);
		int at = mc.currentFrame;
		Host.Do("wait:0.5");
		// A changed frame after another half second shows that the clip is playing.
		Assert.NotEqual(at, mc.currentFrame);
		Assert.DoesNotContain("exception:", Host.Output.ToString());
	}
}
