// The start, in the Unity player's part: builds the scene, calls Awake and Start, and turns typed
// commands into the scene's taps and keys.
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the player from a console: the constructor wires the scene, Run turns one command line into
/// a tap, a key or some time passing, and Draw prints the scene as text. Setting quit ends Main's
/// loop and any wait in progress.
/// </summary>
public class Host {
	public const string commands = "Commands: play N, fav N, favs, next, pause, text, hide, back, dialog, rate, quit, url ADDRESS, wait SECONDS";

	public MusicPlayer player;
	public bool quit;

	/// <summary>
	/// Builds the scene, reading the MusicLib from folder/library.json; the clips load from folder too.
	/// </summary>
	public Host (string folder) {
		// Must be set before Awake and Start, since Resources.Load looks for path.wav in this
		// folder and returns null when that file is missing.
		Resources.folder = folder;
		// PlayerPrefs writes each key straight to a file here, so the folder has to exist before
		// anything is saved.
		Directory.CreateDirectory (Application.persistentDataPath);
		Application.quitting += () => quit = true;
		// IncludeFields makes the serializer fill public fields, which it skips by default.
		MusicLib library = JsonSerializer.Deserialize<MusicLib> (File.ReadAllText (Path.Combine (folder, "library.json")), new JsonSerializerOptions { IncludeFields = true });
		Sprite play = new Sprite { name = "play" };
		Sprite stop = new Sprite { name = "stop" };
		Sprite f_spr = new Sprite { name = "favourites" };
		Sprite all_spr = new Sprite { name = "all songs" };
		// Prefab for every row. Instantiate copies it and each Component field, so each row gets
		// its own Text and Image, but all rows share the sprites and the colors array. Draw reads
		// colors[2] as playing.
		MusicCell cell = new MusicCell {
			name_ = new Text (), author_ = new Text (), f_img = new Image (), body = new Image { color = new Color (1, 1, 1, 1) },
			idle = new Sprite { name = "heart" }, fav = new Sprite { name = "full heart" },
			colors = new Color[] { new Color (1, 1, 1, 1), new Color (1, 0.3f, 0.3f, 1), new Color (0.6f, 0.8f, 1, 1) }
		};
		player = new MusicPlayer {
			scroller = new EnhancedScroller (), cellViewPrefab = cell, height_ = 60, mus_library = library,
			a_src = new AudioSource (), rateDialog = new GameObject (), songTextObj = new GameObject (),
			song_text = new Text (), scrl = new ScrollRect (), progress = new Image (),
			indecator = new Image { sprite = play }, play = play, stop = stop,
			f_img = new Image { sprite = f_spr }, f_spr = f_spr, all_spr = all_spr
		};
		// Analytics wakes first, so GoogleAnalytics.instance is set before the player's Awake and
		// Start run. SendMessage skips a method name the type lacks.
		GoogleAnalytics analytics = new GoogleAnalytics ();
		analytics.SendMessage ("Awake");
		player.SendMessage ("Awake");
		player.SendMessage ("Start");
	}

	/// <summary>
	/// Runs one command; an exception is logged and the program goes on, as in Unity.
	/// </summary>
	public void Run (string line) {
		// A limit of 2 keeps everything after the first space as one argument, so an address keeps
		// any spaces it has.
		string[] word = line.Trim ().Split (' ', 2);
		MusicCell row = null;
		// An index outside the rows leaves row null, so the when guards fail. For example, play 9
		// with four rows prints the command list.
		if (word.Length > 1 && int.TryParse (word [1], out int n) && n >= 0 && n < player.scroller.activeCellViews.Count) {
			row = (MusicCell)player.scroller.activeCellViews [n];
		}
		try {
			switch (word [0]) {
			case "play" when row != null: row.PlaySong (); break;
			case "fav" when row != null: row.AddToFavorite (); break;
			case "favs": player.ShowFavoriteList (); break;
			case "next": player.PlayNext (); break;
			case "pause": player.PauseMusic (); break;
			case "text": player.ShowSongText (player.cur_id); break;
			case "hide": player.HideSongText (); break;
			case "back":
				// Escape is down for a single Update and is then released, so later Updates do not
				// see it again.
				Input.keyDown = KeyCode.Escape;
				player.SendMessage ("Update");
				Input.keyDown = KeyCode.None;
				break;
			case "dialog": player.ShowRateDialog (); break;
			case "rate": player.Rate (); break;
			case "quit": player.AppQuit (); break;
			case "url" when word.Length > 1: player.OpenURL (word [1]); break;
			case "wait" when word.Length > 1 && float.TryParse (word [1], out float seconds):
				// Each frame counts as 0.1 s. For wait 0.6, Math.Round gives 6, so there are 6
				// Updates, each followed by moving every tween on 0.1 s.
				for (int frame = 0; frame < Math.Round (seconds * 10) && !quit; frame++) {
					player.SendMessage ("Update");
					Tween.Update (0.1f);
				}
				break;
			default: Console.WriteLine (commands); break;
			}
		} catch (Exception e) {
			// SendMessage calls through reflection, which wraps a thrown exception. The base
			// exception is the one the method itself threw.
			Exception cause = e.GetBaseException ();
			Debug.Log (cause.GetType ().Name + ": " + cause.Message);
		}
	}

	public string Draw () {
		StringBuilder screen = new StringBuilder ();
		for (int i = 0; i < player.scroller.activeCellViews.Count; i++) {
			MusicCell row = (MusicCell)player.scroller.activeCellViews [i];
			// Any color other than colors[2] or colors[0] is a DOColor tween partway through, so
			// it is shown as fading.
			string body = row.body.color.Equals (row.colors [2]) ? " [playing]" : row.body.color.Equals (row.colors [0]) ? "" : " [fading]";
			screen.AppendLine ($"{i}  {row.name_.text} - {row.author_.text}  ({row.f_img.sprite.name}){body}");
		}
		// fillAmount runs from 0 to 1, so 0.2 shows as 20%. The clip name is blank until a clip is
		// set.
		screen.AppendLine ($"[list: {player.f_img.sprite.name}]  [{player.indecator.sprite.name}] {player.a_src.clip?.name} {Math.Round (player.progress.fillAmount * 100)}%");
		if (player.songTextObj.activeSelf) {
			screen.AppendLine ("Text: " + player.song_text.text);
		}
		if (player.rateDialog.activeSelf) {
			screen.AppendLine ("Rate dialog");
		}
		return screen.ToString ();
	}

	static void Main (string[] args) {
		Host host = new Host (args.Length > 0 ? args [0] : Path.Combine (AppContext.BaseDirectory, "Resources"));
		Console.Write (commands + "\n" + host.Draw ());
		string line;
		// The loop stops on quit, or at the end of input, where ReadLine returns null.
		while (!host.quit && (line = Console.ReadLine ()) != null) {
			host.Run (line);
			if (!host.quit) {
				Console.Write (host.Draw ());
			}
		}
	}
}
