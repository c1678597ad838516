/*
 * Sends a Firebase invite with text taken from LanguageController for the current language and a
 * deep link to the game's store page. Awake sets the Instance singleton, which callers use to
 * reach SendInvite.
 */
using System;
using UnityEngine;
using Firebase.Invites;

public class FirebaseInviteController : MonoBehaviour
{
		public static FirebaseInviteController Instance { get; set; }

		public void Awake ()
		{
				Instance = this;
		}

		public void SendInvite ()
		{
				var invite = new Invite ()
				{
						TitleText = LanguageController.Instance.GetLanguageString ("game_name"),
						MessageText = LanguageController.Instance.GetLanguageString ("firebase_invite_message"),
						CallToActionText = LanguageController.Instance.GetLanguageString ("firebase_invite_call_to_action"),
						DeepLinkUrl = new Uri("https://play.google.com/store/apps/details?id=com.valtania.olebunny")
				};
		
				// The returned task is not awaited, so SendInvite returns at once and any result
				// or failure is not handled here.
				FirebaseInvites.SendInviteAsync (invite);
		}
}
