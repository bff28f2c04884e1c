/*
 * Asset holding the ordered song list; a song's id is its index.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class MusicLib : ScriptableObject{

	public List<MusData> library = new List<MusData>();

}
