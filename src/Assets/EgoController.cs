/*
 * Returns a random localized text through a static instance that Awake assigns.
 */
using UnityEngine;

public class EgoController : MonoBehaviour
{
		public static EgoController Instance { get; set; }

		void Awake ()
		{
				Instance = this;
		}

		public string GetEgoText ()
		{
				// Integer Random.Range excludes its upper bound, so the key suffix runs from 0 to
				// EGO_TEXT_COUNT minus one.
				return LanguageController.Instance.GetLanguageString (GameConstants.EGO_TEXT_PREFIX + Random.Range (0, GameConstants.EGO_TEXT_COUNT));
		}
}
