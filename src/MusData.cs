/// <summary>
/// One song's title, author, clip resource path, text and image fields.
/// </summary>
[System.Serializable]
public class  MusData{
	public string name;
	public string author;
	public string aClip_path;
	public string text_;
    public string image_name;
    public string image_url;
}
