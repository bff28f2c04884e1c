/*
 * Drives Host the way the console does: Start builds a fresh scene and runs commands, then the
 * asserts check the rows, Draw, the saved files and the log. xUnit makes a new instance for each
 * test, so each test gets its own temp folder as persistentDataPath. Favourites and PlayerPrefs
 * start empty but carry over between Starts within one test, and Dispose deletes the folder.
 * Parallel runs are off because the console, persistentDataPath, the environment and the running
 * tweens are all static.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One test a job of the start, each in a new data folder, reading the scene and the log.
/// </summary>
public class JobTests : IDisposable {
	StringWriter log = new StringWriter ();
	string folder = Directory.CreateTempSubdirectory ().FullName;
	string favourites;

	public JobTests () {
		Application.persistentDataPath = Path.Combine (folder, "data");
		favourites = Application.persistentDataPath + "\\f_list.txt";
		// Debug.Log writes to the console, so the log captures every message the scene writes.
		Console.SetOut (log);
	}

	public void Dispose () {
		Directory.Delete (folder, true);
	}

	static Host Start (params string[] commands) {
		Host host = new Host (Path.Combine (AppContext.BaseDirectory, "Resources"));
		foreach (string command in commands) {
			host.Run (command);
		}
		return host;
	}

	/// <summary>
	/// The clips of the rows on show that pass the test.
	/// </summary>
	static string Rows (Host host, Func<MusicCell, bool> test) {
		return string.Join (",", host.player.scroller.activeCellViews.Cast<MusicCell> ().Where (test).Select (row => row.song));
	}

	/// <summary>
	/// Instantiate does not copy sprites, so comparing by reference with the row's fav sprite
	/// works.
	/// </summary>
	static bool Heart (MusicCell row) {
		return row.f_img.sprite == row.fav;
	}

	static bool Lit (MusicCell row) {
		return row.body.color.Equals (row.colors [2]);
	}

	[Fact]
	public void OpenListWritesThenReadsFavourites () {
		Host host = Start ();
		Assert.Equal ("song0,song1,song2,song3", Rows (host, row => true));
		// With no favourites file, the first start marks songs 0 to 2 and writes them. A later
		// Start reads the file back, trailing comma included.
		Assert.Equal ("song0,song1,song2", Rows (host, Heart));
		Assert.Equal ("0,1,2", File.ReadAllText (favourites));
		Assert.Equal (SleepTimeout.NeverSleep, Screen.sleepTimeout);
		File.WriteAllText (favourites, "3,");
		Assert.Equal ("song3", Rows (Start (), Heart));
	}

	[Fact]
	public void PlaySong () {
		// wait 0.6 is 6 frames of 0.1 s, which the progress shows as 20%.
		Host host = Start ("play 1", "wait 0.6");
		Assert.Equal ("Placeholder text of song two.", host.player.song_text.text);
		Assert.Contains ("[stop] song1 20%", host.Draw ());
		Assert.Equal ("song1", Rows (host, Lit));
		Assert.Contains ("Analytics screen: Song Two", log.ToString ());
	}

	[Fact]
	public void NextWrapsAndFollowsTheClipsEnd () {
		Host host = Start ("play 3", "next");
		Assert.Equal ("song0", host.player.a_src.clip.name);
		// The wait goes past song0's end, so the player moves on by itself.
		host.Run ("wait 2.1");
		Assert.Equal ("song1", host.player.a_src.clip.name);
		File.WriteAllText (favourites, "");
		Assert.Equal ("song1", Start ("play 0", "favs", "next").player.a_src.clip.name);
	}

	[Fact]
	public void NewSongStopsTheOldClipsTimer () {
		// Song0's end falls inside the second wait, yet song1 stays on.
		Assert.Equal ("song1", Start ("play 0", "wait 1.5", "play 1", "wait 1").player.a_src.clip.name);
	}

	[Fact]
	public void PauseStopsAndResumes () {
		// Run logs each exception by its type name, so a pause before any song that threw would
		// put "Exception" in the log.
		Host host = Start ("pause", "play 0", "wait 1", "pause", "wait 3");
		Assert.DoesNotContain ("Exception", log.ToString ());
		// Progress holds while paused. The next pause resumes, and song0's remaining time then
		// runs out.
		Assert.Contains ("[play] song0 50%", host.Draw ());
		Assert.False (host.player.a_src.isPlaying);
		host.Run ("pause");
		host.Run ("wait 1.1");
		Assert.Equal ("song1", host.player.a_src.clip.name);
	}

	[Fact]
	public void FavouritesAreMarkedSavedAndCleared () {
		File.WriteAllText (favourites, "1,");
		Host host = Start ("fav 3", "fav 2");
		// Favourites are appended in the order they are tapped. Tapping each one again removes it,
		// until the file is empty.
		Assert.Equal ("1,3,2,", File.ReadAllText (favourites));
		Assert.Equal ("song1,song2,song3", Rows (Start (), Heart));
		host.Run ("fav 1");
		host.Run ("fav 3");
		host.Run ("fav 2");
		Assert.Equal ("", File.ReadAllText (favourites));
		Assert.Equal ("", Rows (Start (), Heart));
	}

	[Fact]
	public void FavouritesViewShowsOnlyFavourites () {
		File.WriteAllText (favourites, "3,");
		Host host = Start ("fav 1", "favs");
		// The view lists the file's order: song3 from the file, then song1, which was just added.
		Assert.Equal ("song3,song1", Rows (host, row => true));
		Assert.Equal ("all songs", host.player.f_img.sprite.name);
		host.Run ("favs");
		Assert.Equal (4, host.player.scroller.activeCellViews.Count);
	}

	[Fact]
	public void FavouritesViewPlaysTheFavouritesByLibraryId () {
		File.WriteAllText (favourites, "2,0,");
		// Row 0 of the view is song2. When it ends, the next favourite, song0, plays, and after
		// that the view wraps back to song2.
		Host host = Start ("favs", "play 0", "wait 4.1");
		Assert.Equal ("Placeholder text of song one.", host.player.song_text.text);
		host.Run ("wait 2.5");
		Assert.Equal ("Placeholder text of song three.", host.player.song_text.text);
		host.Run ("favs");
		host.Run ("favs");
		Assert.Equal ("song2", Rows (host, Lit));
		Assert.Equal ("song2,song0", Rows (host, Heart));
		host.Run ("fav 1");
		// A tap in the view acts on that row's song: fav 1 is row 1, which is song0, so only 2 is
		// left.
		Assert.Equal ("2,", File.ReadAllText (favourites));
	}

	[Fact]
	public void SongTextPanel () {
		Host host = Start ("play 2", "text");
		Assert.Contains ("Text: Placeholder text of song three.", host.Draw ());
		Assert.Equal (1, host.player.scrl.verticalNormalizedPosition);
		host.Run ("hide");
		Assert.False (host.player.songTextObj.activeSelf);
	}

	[Fact]
	public void BackShowsTheAdThenTheRateDialogThenQuits () {
		// The interstitial closes as soon as it shows, and then the rate dialog opens. The second
		// back quits.
		Host host = Start ("back");
		Assert.Contains ("Interstitial shown", log.ToString ());
		Assert.True (host.player.rateDialog.activeSelf);
		host.Run ("back");
		Assert.True (host.quit);
	}

	[Fact]
	public void RateIsRememberedAndQuits () {
		// Rating is kept in this test's data folder, so later Starts quit on dialog, back or quit,
		// while url only logs.
		Assert.True (Start ("rate").quit);
		Assert.Contains ("OpenURL https://play.google.com/store/apps/details?id=com.example.songbook", log.ToString ());
		Assert.True (Start ("dialog").quit);
		Assert.True (Start ("back").quit);
		Assert.True (Start ("quit").quit);
		Assert.False (Start ("url https://example.com").quit);
		Assert.Contains ("OpenURL https://example.com", log.ToString ());
	}

	[Fact]
	public void FailedAdsAreRequestedAgainAndBackQuits () {
		// The variable is process-wide, so it is reset in finally. While it is set, every banner
		// and interstitial load fails.
		Environment.SetEnvironmentVariable ("SONGBOOK_NO_ADS", "1");
		try {
			Host host = Start ("wait 3");
			// Over the 30 frames of wait 3, each ad is requested exactly twice.
			Assert.Equal (2, log.ToString ().Split ("Banner requested").Length - 1);
			Assert.Equal (2, log.ToString ().Split ("Interstitial requested").Length - 1);
			// With no interstitial loaded, back quits without showing one.
			host.Run ("back");
			Assert.True (host.quit);
			Assert.DoesNotContain ("Interstitial shown", log.ToString ());
		} finally {
			Environment.SetEnvironmentVariable ("SONGBOOK_NO_ADS", null);
		}
	}
}
