/*
 * Moves one bull every frame. During the intro it chases the intro bunny; in play it chases the
 * bunny, or flees and makes a sound while the bunny is scary, moving along one axis at a time.
 * Init places the bull a fixed distance from the bunny on a random side and retries until that
 * line is clear of the other bulls, the carrots and the rose. CheckBunnyOffset calls Init again
 * whenever the bull has drifted too far. The side Init picks is kept in direction, and it also
 * decides which axis IsOnLine compares.
 */
using UnityEngine;

public class BullController : MonoBehaviour
{
		/// <summary>
		/// Units per second, scaled by Time.deltaTime in RunTo.
		/// </summary>
		private const float SPEED = 2.5f;
		/// <summary>
		/// Beyond this distance on either axis, CheckBunnyOffset re-places the bull. A fresh
		/// placement is at most 20 plus 15 units away, with up to half a unit of rounding, so it is
		/// always inside this range.
		/// </summary>
		private const int BUNNY_OFFSET = 45;
		/// <summary>
		/// Init's distance from the bunny on the chosen side; InitInTutorial uses it straight above
		/// the bunny.
		/// </summary>
		private const int INIT_OFFSET = 20;
		private const int RANDOM_POSITION_OFFSET = 15;
		private const int BODY_SIZE = 1;

		/// <summary>
		/// Set by Init: 0 above, 1 left of, 2 below, 3 right of the bunny. It stays 0 until Init
		/// runs.
		/// </summary>
		int direction = 0;
		bool isIntro;

		void Update ()
		{
				// Only a bull set up by InitInIntro moves during the intro; bulls placed by Init
				// or InitInTutorial stand still then.
				if (GameController.Instance.GameStatus == GameStatus.INTRO && isIntro) {
						// Run at the intro bunny until the game starts
						RunTo (IntroBunnyController.Instance.bunny.transform.position, 1);
				} else if (GameController.Instance.GameStatus == GameStatus.GAME && !BunnyController.Instance.IsDead && !GameController.Instance.IsGameOverDistanceRose) {
						if (BunnyController.Instance.IsScary) {
								// Run away from the scary bunny
								RunTo (BunnyController.Instance.transform.position, -1);
								// Called on every frame of fleeing; what repeated calls do is up
								// to SoundController.
								SoundController.Instance.PlayBullSound (SoundController.BullSounds.Scary);
						} else {
								RunTo (BunnyController.Instance.transform.position, 1);
						}
						// Checked after moving, so a bull left behind is re-placed in the same
						// frame.
						CheckBunnyOffset ();
				}
		}

		void OnTriggerEnter2D (Collider2D other)
		{
				// Only contact with an object carrying ColliderController, such as the bunny's
				// collider child, plays the hit sound.
				if (GameController.Instance.GameStatus == GameStatus.GAME && other.gameObject.GetComponent<ColliderController> () != null)
						SoundController.Instance.PlayBullSound (SoundController.BullSounds.HitBunny);
		}

		public void InitInIntro ()
		{
				isIntro = true;
				// Starts 8 units to the right of the intro bunny.
				gameObject.transform.position = IntroBunnyController.Instance.bunny.transform.position + new Vector3 (8, 0, 0);
		}

		public void InitInTutorial ()
		{
				isIntro = false;
				// Rounded to whole units, INIT_OFFSET above the bunny; direction keeps its old
				// value.
				gameObject.transform.position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x), Mathf.RoundToInt (BunnyController.Instance.transform.position.y + INIT_OFFSET));
		}

		public void Init ()
		{
				isIntro = false;
				Vector2 position;
				// Each pass draws a new side and offset, so a blocked side can give way to
				// another.
				do {
						direction = Random.Range (0, 4);
						int randomOffset = Random.Range (-RANDOM_POSITION_OFFSET, RANDOM_POSITION_OFFSET);
						Vector3 bunny = BunnyController.Instance.transform.position;
						switch (direction) {
						case 0:
								position = new Vector2 (Mathf.RoundToInt (bunny.x + randomOffset), Mathf.RoundToInt (bunny.y + INIT_OFFSET));
								break;
						case 1:
								// Example: bunny at (3.4, 7.6), randomOffset -5 gives
								// (round(-16.6), round(2.6)) = (-17, 3).
								position = new Vector2 (Mathf.RoundToInt (bunny.x - INIT_OFFSET), Mathf.RoundToInt (bunny.y + randomOffset));
								break;
						case 2:
								position = new Vector2 (Mathf.RoundToInt (bunny.x + randomOffset), Mathf.RoundToInt (bunny.y - INIT_OFFSET));
								break;
						default:
								position = new Vector2 (Mathf.RoundToInt (bunny.x + INIT_OFFSET), Mathf.RoundToInt (bunny.y + randomOffset));
								break;
						}
				} while (IsPositionBlocked (position));

				gameObject.transform.position = position;
		}

		bool IsPositionBlocked (Vector2 position)
		{
				// Off the lines of the other bulls, the carrots and the rose
				foreach (GameObject bull in GameController.Instance.Bulls) {
						// Skips this bull, whose own old position could otherwise block its new
						// line.
						if (bull != gameObject && IsOnLine (position, bull.transform.position))
								return true;
				}
				foreach (GameObject carrot in GameController.Instance.Carrots) {
						if (IsOnLine (position, carrot.transform.position))
								return true;
				}
				return IsOnLine (position, RoseController.Instance.transform.position);
		}

		/// <summary>
		/// Sides 0 and 2 block a column, with x within BODY_SIZE of the other object's x (other.x 5
		/// blocks x 4 to 6); sides 1 and 3 block a row by y. Only that one coordinate is compared,
		/// so an object anywhere along the line blocks.
		/// </summary>
		bool IsOnLine (Vector2 position, Vector3 other)
		{
				if (direction == 0 || direction == 2)
						return position.x >= other.x - BODY_SIZE && position.x <= other.x + BODY_SIZE;
				return position.y >= other.y - BODY_SIZE && position.y <= other.y + BODY_SIZE;
		}

		/// <summary>
		/// away is 1 to approach and -1 to flee. Example: diff (3, -5) has the larger |y|, so the
		/// bull moves by (0, -away) * 2.5 * deltaTime. On a tie the y axis wins.
		/// </summary>
		void RunTo (Vector3 target, int away)
		{
				// Along one axis at a time, the farther one first
				Vector3 diff = target - gameObject.transform.position;
				if (Mathf.Abs (diff.x) > Mathf.Abs (diff.y))
						gameObject.transform.Translate (new Vector2 (Mathf.Sign (diff.x) * away, 0) * SPEED * Time.deltaTime);
				else
						gameObject.transform.Translate (new Vector2 (0, Mathf.Sign (diff.y) * away) * SPEED * Time.deltaTime);
		}

		void CheckBunnyOffset ()
		{
				if (Mathf.Abs (gameObject.transform.position.x - BunnyController.Instance.transform.position.x) > BUNNY_OFFSET || Mathf.Abs (gameObject.transform.position.y - BunnyController.Instance.transform.position.y) > BUNNY_OFFSET)
						Init ();
		}
}
