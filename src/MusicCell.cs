/*
 * Shows one song row in the scrolling list and passes its taps to MusicPlayer. The scroller reuses
 * rows, so SetData refills every field each time. PlaySong starts the row's song by its id.
 * AddToFavorite flips the favourite icon and asks the player to add or remove the id. colors is
 * read at 0 for normal, 1 for a favourite icon and 2 for the playing row, so it needs at least
 * three entries.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// List row. id is the song's index in the library and is compared with MusicPlayer.instance.cur_id
/// to pick the highlight colour.
/// </summary>
public class MusicCell : EnhancedScrollerCellView {

	public MusicPlayer target;
	public int id;
	public Text name_;
	public Text author_;
	public string song;
	public string _name;

	public bool _play;

	public Image progress;
	public Image f_img;
	public Image body;

	public Sprite idle;
	public Sprite fav;
	public bool _favorite;

	public Color[] colors;

	public void isPlay(bool playing){

		if (!playing) {
			body.color = colors[0];

		} else {
			body.color = colors [2];

		}

	}

	/// <summary>
	/// Runs when the player refreshes the visible rows after a song starts, and fades over half a
	/// second, whereas isPlay sets the colour at once.
	/// </summary>
	public override void RefreshCellView() {
		if (id == MusicPlayer.instance.cur_id) {
			body.DOColor (colors[2], 0.5f);

		} else {
			body.DOColor (colors[0], 0.5f);
		}
	}

	public void SetData(MusData t_data, MusicPlayer mp, int id_pos, bool favorite) {
		this.id = id_pos;
		this.name_.text = t_data.name;
		this._name = t_data.name;
		this.author_.text = t_data.author;
		this.song = t_data.aClip_path;
		this.target = mp;
		_favorite = favorite;

		if(favorite){
		
			f_img.sprite = fav;
			f_img.color = colors[1];
		
		}else{

			f_img.sprite = idle;
			f_img.color = colors[0];
		
		}

		
	}

	public void PlaySong(){
		target.PlayMusic (song, this.id);

		if (GoogleAnalytics.instance) {
		
			GoogleAnalytics.instance.LogScreen (this._name);
		
		}
	}

	/// <summary>
	/// Local state flips first, then the player's lists and file follow.
	/// </summary>
	public void AddToFavorite(){
		
		if (!_favorite) {
		
			f_img.sprite = fav;
			_favorite = true;
			f_img.color = colors[1];

			MusicPlayer.instance.AddToFavorites (id);
		
		}else{
		
			f_img.sprite = idle;
			_favorite = false;
			f_img.color = colors[0];

			MusicPlayer.instance.RemoveFromFavorites (id);
		
		}
	
	}


}
