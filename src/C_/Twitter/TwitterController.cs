/*
 * Opens a Twitter compose page with a prefilled status. The status is built from localized strings
 * from LanguageController, the current score from GameController and the game's store link.
 * Callers reach it through a static Instance set in Awake.
 */
using UnityEngine;

public class TwitterController : MonoBehaviour
{
    public static TwitterController Instance { get; set; }

    private string sharePath = "http://twitter.com/home?status=";
    private string gameLink = "https://play.google.com/store/apps/details?id=com.valtania.olebunny";

    void Awake()
    {
        Instance = this;
    }

    //Función para compartir score en Twitter:
    public void ShareScore()
    {
        // EscapeDataString percent-encodes the whole status, including the newline and the link,
        // so it survives as one value after sharePath's status parameter.
        string url = sharePath + System.Uri.EscapeDataString(LanguageController.Instance.GetLanguageString("twitter_share_score_status") + GameController.Instance.Score + LanguageController.Instance.GetLanguageString("twitter_share_score_status_end") + "! " + "\n" + LanguageController.Instance.GetLanguageString("twitter_share_score_action") + gameLink);
        Application.OpenURL(url);
    }

    //Función para compartir info del juego en Twitter:
    public void ShareGame()
    {
        string url = sharePath + System.Uri.EscapeDataString(LanguageController.Instance.GetLanguageString("twitter_share_game_action") + "\n" + LanguageController.Instance.GetLanguageString("twitter_share_game_download") + gameLink);
        Application.OpenURL(url);
    }
}
