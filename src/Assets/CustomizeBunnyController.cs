/*
 * Drives the bunny preview on the customization screen. Awake sets the singleton. Start caches
 * every child Image and the first child Animator, so Start must run before any Change call. Each
 * Change method rebinds that animator, fires its trigger and optionally plays sounds. It then
 * swaps colors or sprites on the parts it finds by GameObject name. The ear change can also
 * schedule a jump sound, which Update plays one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeBunnyController : MonoBehaviour
{
		public static CustomizeBunnyController Instance { get; set; }
		public GameObject customizeBunny;
		public Sprite[] bunnyEars;
		public Sprite[] bunnyTails;
		public Color[] bunnyColors;

		Image[] images;
		Animator animatorCustomizeBunny;

		/// <summary>
		/// Seconds left before the ear-jump sound plays; 0 means none is pending.
		/// </summary>
		float timerJump;

		void Awake ()
		{
				Instance = this;
		}

		void Start ()
		{
				// Get all images in the bunny
				images = customizeBunny.GetComponentsInChildren <Image> ();

				// Get the animator for one of the bonnys' element

				animatorCustomizeBunny = customizeBunny.GetComponentInChildren <Animator> ();
		}

		void Update ()
		{
				// Jump of the ear bunny
				if (GameController.Instance.GameStatus == GameConstants.GAME_STATUS_CUSTOMIZE_BUNNY) {
						// Counts down only while the customize screen is active, so a pending jump
						// waits if another state is entered.
						if (timerJump > 0) {
								timerJump -= Time.deltaTime;
						} else {
								// Fires once when the countdown crosses zero, then resets to 0 so
								// later frames do nothing. With frames of 0.02 s, a 1 s timer ends
								// near or just below 0 after about 50 frames.
								if(timerJump != 0){
										SoundController.Instance.PlayCustomizeBunnySound (SoundController.CustomizeBunnySounds.Jump);
										timerJump = 0f;
								}
						}
				}
		}

		//Load the last customization with GamePreferences data, called at initialization customization scene
		public void LoadAssets ()
		{
				// Only the ear call passes playSound true, so loading saved choices plays the
				// button sound and schedules the jump, while color and tail stay silent.
				ChangeBunnyColor (GamePreferences.Instance.BunnyColor, false);
				ChangeBunnyTail (GamePreferences.Instance.BunnyTail, false);
				ChangeBunnyEar (GamePreferences.Instance.BunnyEar, true);
		}

		public void ChangeBunnyColor (int index, bool playSound)
		{
				// Rebind resets the animator before the trigger, so the color animation starts
				// from its default state even if another one is running.
				animatorCustomizeBunny.Rebind ();
				animatorCustomizeBunny.SetTrigger ("isColor");

				if (playSound) {
						SoundController.Instance.PlayMenuSound (SoundController.MenuSounds.CustomizeButton);
						SoundController.Instance.PlayCustomizeBunnySound (SoundController.CustomizeBunnySounds.Wau);
				}

				foreach (Image image in images) {
						switch (image.gameObject.name) {
						case GameConstants.BUNNY_BODY:
								// Every listed body part gets the same entry of bunnyColors; index
								// must lie within that array.
								image.color = bunnyColors [index];
								break;
						case GameConstants.BUNNY_LEFT_CHEEK:
								image.color = bunnyColors [index];
								break;
						case GameConstants.BUNNY_RIGHT_CHEEK:
								image.color = bunnyColors [index];
								break;
						case GameConstants.BUNNY_LEFT_EAR:
								image.color = bunnyColors [index];
								break;
						case GameConstants.BUNNY_RIGHT_EAR:
								image.color = bunnyColors [index];
								break;
						case GameConstants.BUNNY_LEFT_HAND:
								image.color = bunnyColors [index];
								break;
						case GameConstants.BUNNY_RIGHT_HAND:
								image.color = bunnyColors [index];
								break;
						case GameConstants.BUNNY_TAIL:
								image.color = bunnyColors [index];
								break;
						}
				}
		}

		public void ChangeBunnyTail (int index, bool playSound)
		{
				animatorCustomizeBunny.Rebind ();
				animatorCustomizeBunny.SetTrigger ("isTail");

				if (playSound) {
						SoundController.Instance.PlayMenuSound (SoundController.MenuSounds.CustomizeButton);
						SoundController.Instance.PlayCustomizeBunnySound (SoundController.CustomizeBunnySounds.Ole);
				}

				foreach (Image image in images) {
						if (image.gameObject.name == GameConstants.BUNNY_TAIL) {
								// Only images named as the tail change sprite; index must lie
								// within bunnyTails.
								image.sprite = bunnyTails [index];
						}
				}
		}

		public void ChangeBunnyEar (int index, bool playSound)
		{
				// Clears any pending jump first, so a silent ear change cancels one scheduled by
				// an earlier change.
				timerJump = 0f;

				animatorCustomizeBunny.Rebind ();
				animatorCustomizeBunny.SetTrigger ("isEar");
		
				if (playSound) {
						SoundController.Instance.PlayMenuSound (SoundController.MenuSounds.CustomizeButton);
						// Starts the one-second countdown that Update turns into the jump sound.
						timerJump = 1f;
				}
		
				foreach (Image image in images) {
						if (image.gameObject.name == GameConstants.BUNNY_LEFT_EAR || image.gameObject.name == GameConstants.BUNNY_RIGHT_EAR) {
								image.sprite = bunnyEars [index];
						}
				}
		}
}
