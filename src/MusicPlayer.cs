/*
 * Drives the song list, playback, favourites and the app's exit path. As the scroller's delegate
 * it builds rows from either the whole library or the favourites. Favourites are kept as library
 * ids in f_list, mirrored by entries in f_mus_lib, and saved as comma-separated ids in a file
 * under persistentDataPath. PlayMusic starts a progress tween as long as the clip, and that
 * tween's completion calls PlayNext. Escape leads to an interstitial ad, and closing it leads to
 * the rate dialog or quitting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

using GoogleMobileAds.Api;

using System.IO;


public class MusicPlayer : MonoBehaviour, IEnhancedScrollerDelegate {

	public EnhancedScroller scroller;
	public EnhancedScrollerCellView cellViewPrefab;
	public float height_;
	public MusicLib mus_library;
	public AudioSource a_src;
	public GameObject rateDialog;

    public int rate_index;

	public GameObject songTextObj;
	public Text song_text;
	/// <summary>
	/// Library index of the song last started; rows compare their id with it to choose the
	/// highlight.
	/// </summary>
	public int cur_id;
	public List<MusicCell> buttons = new List<MusicCell>();
	public Tween snd_time;
	public Image progress;

	public ScrollRect scrl;

	public bool paused;
	public Image indecator;
	public Sprite play;
	public Sprite stop;

	public int bonus;
	InterstitialAd interstitial;

	public static MusicPlayer instance;

	FileInfo f_list_file;

	public List<int> f_list = new List<int>();

	public Image f_img;
	public Image bf_img;
	public Sprite f_spr;
	public Sprite all_spr;

	public Sprite idle_spr;

	public bool f_list_show;
 
	/// <summary>
	/// Kept in the same order as f_list, so f_mus_lib[i] is the library entry for id f_list[i].
	/// </summary>
	public List<MusData> f_mus_lib = new List<MusData>();

	public void ShowFavoriteList(){
		
		// ReloadData in both branches makes the scroller ask again for the count and rows.
		if (!f_list_show) {
			f_list_show = true;
			f_img.sprite = all_spr;

			scroller.ReloadData ();

		} else {
			f_list_show = false;
			f_img.sprite = f_spr;

			scroller.ReloadData ();
		}

	}

	public void AddToFavorites(int id){
		
		// Duplicates are ignored; a new id is appended to both lists together, keeping them
		// aligned, and then saved.
		bool found = false;

		for (int i = 0; i < f_list.Count; i++) {

			if (id == f_list [i]) {
				print ("Current id in lib");

				found = true;
				break;

			}  
		}

		if(!found){
		
			f_list.Add (id);
			f_mus_lib.Add (mus_library.library[id]);

			SaveFavoriteList();
		}
	}

	public void RemoveFromFavorites(int id){

		for (int i = 0; i < f_list.Count; i++) {

			if (id == f_list [i]) {
				
				f_list.RemoveAt (i);
				SaveFavoriteList();

				GenereteFList ();
				break;

			}  
		}
	}

	public void GenereteFList(){

		f_mus_lib.Clear ();

		for (int i = 0; i < f_list.Count; i++) {


			f_mus_lib.Add (mus_library.library[f_list[i]]);


		} 

	}

	public void SaveFavoriteList(){

		f_list_file = new FileInfo (Application.persistentDataPath + "\\f_list.txt");

		// Ids are written as "id," each, so 4,7,9 becomes "4,7,9,", and Start's RemoveEmptyEntries
		// drops the trailing empty piece. An empty list writes an empty file, which Start reads
		// back as no favourites.
		string final_str = string.Empty;

		if (f_list.Count > 0) {

			if (f_list_file.Exists) {

				for (int i = 0; i < f_list.Count; i++) {

					final_str +=  f_list[i] + ",";

				}

				File.WriteAllText (Application.persistentDataPath + "\\f_list.txt", final_str);
			}

		} else {

			File.WriteAllText (Application.persistentDataPath + "\\f_list.txt", string.Empty);
		
		}
	}

	void Awake(){

		instance = this;

	}

	public void OpenURL(string url){

		Application.OpenURL (url);
	
	}

	public void PlayMusic (string song, int id_) {

		cur_id = id_;

		// song is a path under a Resources folder; the clip's length later sets the tween
		// duration.
		a_src.clip = (AudioClip)Resources.Load (song, typeof(AudioClip));

		a_src.Play ();

		song_text.text = mus_library.library[id_].text_;

		// Killing without completing keeps the old tween's OnComplete from calling PlayNext.
		if (snd_time != null) {
			snd_time.Kill (false);
			progress.fillAmount = 0;
		}

		// The fill reaches 1 over the clip length in seconds, e.g. a 180 s clip fills in 180 s and
		// then the next song plays.
		snd_time = progress.DOFillAmount (1, a_src.clip.length).OnComplete (() => {
			PlayNext ();
		});

		snd_time.Play ();
		indecator.sprite = stop;

		a_src.Play ();
		paused = false;

		// Makes each visible row run RefreshCellView and fade to its playing or normal colour.
		scroller.RefreshActiveCellViews ();

	}

	void Start () {

		// Favourites must be loaded before ReloadData, since building rows reads f_list and
		// f_mus_lib.
		f_list_file = new FileInfo (Application.persistentDataPath + "\\f_list.txt");

		if (!f_list_file.Exists) {

			// First run starts with the ids 0, 1 and 2 and writes them as the default favourites file.
			File.WriteAllText (Application.persistentDataPath + "\\f_list.txt", "0,1,2");
			f_list.AddRange (new int[]{ 0, 1, 2 });

			GenereteFList ();

		} else {

			string[] split = File.ReadAllText (Application.persistentDataPath + "\\f_list.txt").Split (new char[]{ ',' }, StringSplitOptions.RemoveEmptyEntries);

			f_list.Clear ();

			for (int i = 0; i < split.Length; i++) {
				// int.Parse throws on any entry that is not a whole number.
				f_list.Add (int.Parse(split [i]));
			}

			GenereteFList ();

		}
			

		scroller.Delegate = this;
		scroller.ReloadData ();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;


		// rate_index is 1 once Rate has run; it is read only here, so the value Rate saves takes
		// effect from the next launch.
		if (!PlayerPrefs.HasKey ("rate")) {

			PlayerPrefs.SetInt ("rate", 0);
			PlayerPrefs.Save ();
		} else {
		
			rate_index = PlayerPrefs.GetInt ("rate");
		
		}

		RequestBanner ();
		RequestInter ();

		if (GoogleAnalytics.instance) {

			GoogleAnalytics.instance.LogScreen ("Main Menu");

		}

	}



	public void RequestBanner()
	{


		// Create a 320x50 banner at the top of the screen.
		string app_banner = "YOUR_BANNER_AD_UNIT_ID";



		BannerView bannerView = new BannerView(app_banner, AdSize.Banner, AdPosition.Top);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the banner with the request.

		bannerView.LoadAd(request);



		bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;

	}

	void HandleOnAdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
	{

		Debug.Log ("Ad Failed to load: " + e.Message);

		// A 3-second tween that ends at 0 serves only as a timer; its OnComplete retries both the
		// banner and the interstitial.
		float start = 0;
		float finish = 1;

		DOTween.To (() => start, x => finish = x, 0, 3).OnComplete (() => {
			print("Retry load AD");

			RequestBanner ();
			RequestInter ();

		});
	}

	public void RequestInter()
	{

		string intersitialAd_id = "YOUR_INTERSTITIAL_AD_UNIT_ID";



		interstitial = new InterstitialAd(intersitialAd_id);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the interstitial with the request.

		interstitial.LoadAd(request);

		// Called when the ad is closed.
		interstitial.OnAdClosed += Interstitial_OnAdClosed;
	}

	/// <summary>
	/// After the interstitial closes, a user who has not rated sees the rate dialog; anyone else
	/// quits.
	/// </summary>
	void Interstitial_OnAdClosed(object sender, EventArgs e){

		if (rate_index == 0) {
			ShowRateDialog ();
		} else {
			Application.Quit ();
		}
	}


	public void ShowInterAD(){

		if (interstitial.IsLoaded()) {
			interstitial.Show();
		
		} else {
		
			Application.Quit ();
		}

	}

	void Update(){

		// Escape, which Unity also reports for the Android back button, leads to the interstitial,
		// or straight to quitting when none is loaded.
		if (Input.GetKeyDown (KeyCode.Escape)) {

			ShowInterAD ();

		}
	}


	public int GetNumberOfCells(EnhancedScroller scroller)
    {

		if (f_list_show) {

			return f_mus_lib.Count;
		
		} else {

			return mus_library.library.Count;
		
		}
    }

	public bool Check(int id){

		bool found = false;

		for (int i = 0; i < f_list.Count; i++) {

			if (id == f_list [i]) {

				found = true;

			}  
		}

		return found;
	}

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        
		MusicCell item = scroller.GetCellView(cellViewPrefab) as MusicCell;

	

		// In the favourites view dataIndex is a position in f_mus_lib; the row's id is the library id in f_list.
		if (f_list_show) {

			item.SetData (f_mus_lib [dataIndex], this, f_list [dataIndex], true);

		} else {

			item.SetData (mus_library.library [dataIndex], this, dataIndex, Check (dataIndex));

		
		}

		// Sets the highlight at once, because a reused row may still carry its previous song's
		// colour.
		if (item.id != cur_id) {
			item.isPlay (false);
		} else {
			item.isPlay (true);
		}
		
        return item;
    }

   

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {

		return height_;
    }


	public void AppQuit(){

		Application.Quit ();
	}

	public void Rate(){

		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.songbook");

		PlayerPrefs.SetInt ("rate", 1);
		PlayerPrefs.Save ();

		Application.Quit ();
	
	}

	public void ShowRateDialog(){
		
		if (rate_index == 1) {
			
			Application.Quit ();
				
		
		} else {
		
			rateDialog.SetActive (true);
		
		}
	}

	public void ShowSongText(int id){
		
		if (songTextObj != null) {
			songTextObj.SetActive (true);
			scrl.verticalNormalizedPosition = 1;
		}

	}

	public void HideSongText(){
		if (songTextObj != null) {
			songTextObj.SetActive (false);
		}
	}

	public void PlayNext(){

		if (!f_list_show || f_list.Count == 0) {
			// The library view, or an empty favourites view, wraps to id 0 after the last entry.
			if (cur_id < mus_library.library.Count - 1) {

				cur_id += 1;

			} else {

				cur_id = 0;
			} 
		} else {
		
			// With f_list {4,7,9}, cur_id 7 gives pos 1 and plays 9, cur_id 9 gives pos 2 and
			// wraps to 4, and a cur_id not in the list gives -1 and plays 4.
			int pos = f_list.IndexOf (cur_id);

			if (pos < f_list.Count-1) {
			
				cur_id = f_list [pos+1];

			} else {
			
				cur_id = f_list [0];

			}
		
		}
		PlayMusic (mus_library.library [cur_id].aClip_path, cur_id);

	}

	/// <summary>
	/// Pauses and resumes the progress tween together with the audio, so the next track still
	/// starts at the clip's end. Before the first song there is nothing to pause.
	/// </summary>
	public void PauseMusic(){

		if (snd_time == null) {
			return;
		}

		if (!paused) {


			indecator.sprite = play; 
			snd_time.Pause ();
			a_src.Pause ();
			paused = true;

		} else {

			indecator.sprite = stop; 
			snd_time.Play ();
			a_src.Play ();
			paused = false;
		}

	}

	public void HideAds(){
	
	}

}
