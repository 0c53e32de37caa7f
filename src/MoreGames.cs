/*
 * Holds one entry of a more-games list; downloadTexture fills icon from the redirect server, and
 * getLink builds a page address from name.
 */
using UnityEngine;
using System.Collections;

public class MoreGames
{
	public string name;
	public Texture2D icon;
	public int os;
	public bool isNew;
	
	public MoreGames()
	{
		name = null;
		icon = null;
		os = 0;
		isNew = false;
	}
	
	public void setValues(string _name, string _icon, int _os, bool _isNew)
	{
		name = _name;
		os = _os;
		isNew = _isNew;
	}
	
	public IEnumerator downloadTexture(string _icon)
	{
		WWW img = new WWW(GameManager.REDIRECT_SERVER_PATH+"moreGames/"+_icon);
		yield return img;
		// On a download error icon keeps its previous value.
		if(img.error == null) {
			icon = img.texture;
		}
		img.Dispose();
	}
	
	public string getLink()
	{
		// Spaces are removed and letters lowered, e.g. "Big Race" gives
		// moreGames/bigrace_android.html.
		return GameManager.REDIRECT_SERVER_PATH+"moreGames/"+name.Replace(" ","").ToLower()+"_android.html";
	}
}
