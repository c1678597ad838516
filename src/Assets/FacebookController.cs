/*
 * Opens the Facebook feed dialog in a browser through Application.OpenURL, with this app's id and
 * the game's store page as the shared link. Other scripts reach it through the Instance singleton
 * set in Awake.
 */
using UnityEngine;

public class FacebookController : MonoBehaviour {
	public static FacebookController Instance { get; set; }
	private string AppID = "YOUR_FACEBOOK_APP_ID";
	private string sharePath = "https://www.facebook.com/dialog/feed?";
	private string gameLink = "https://play.google.com/store/apps/details?id=com.valtania.olebunny"; 

	void Awake()
	{
		Instance = this;
	}

	public void ShareGame()
	{
		Application.OpenURL (sharePath + "app_id=" + AppID + "&link=" + gameLink);
	}
}
