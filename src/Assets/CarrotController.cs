/*
 * Keeps one carrot within reach of the bunny during play. Init picks a random side (0 to 3) and
 * places the carrot a random distance from the bunny on that side, redrawing while the spot lines
 * up with another carrot, a bull or the rose. Update then watches the bunny and calls Init again
 * whenever the carrot falls too far behind. InitInTutorial is a separate fixed placement next to
 * the bunny. The GameController, BunnyController and RoseController singletons must exist before
 * any of these run.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarrotController : MonoBehaviour
{
		public GameObject spriteObject;
		/// <summary>
		/// Side chosen by Init and used by GenerateUniquePosition; it is compared against the
		/// IntroBunnyController direction constants.
		/// </summary>
		int direction = 0;
	
		/// <summary>
		/// Largest distance allowed on either axis between carrot and bunny before the carrot is
		/// re-placed; it sits above the farthest spawn distance of 20 + 24 = 44, so a new spot is
		/// never out of range at once.
		/// </summary>
		private const int BUNNY_OFFSET = 45;
		private const int INIT_OFFSET = 20;
		private const int RANDOM_POSITION_OFFSET = 18;
	
		/// <summary>
		/// Half-width of the band around another object's coordinate that counts as overlapping.
		/// </summary>
		private const int BODY_SIZE = 1;

		public CarrotController ()
		{
		}

		void Update ()
		{
				// Re-placement only happens while the game is in play, so a carrot left behind
				// during other states stays put until play resumes.
				if (GameController.Instance.GameStatus == GameConstants.GAME_STATUS_PLAY)
						CheckBunnyOffset ();
		}
	
		public void InitInTutorial ()
		{
				// Puts the carrot 5 units along x and -5 along y from the bunny, rounded to whole
				// units, with no overlap check.
				gameObject.transform.position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x + 5), Mathf.RoundToInt (BunnyController.Instance.transform.position.y - 5));
		}
	
		public void Init ()
		{
				// Random.Range with ints excludes the upper bound, so this gives 0, 1, 2 or 3.
				direction = Random.Range (0, 4);
				GenerateUniquePosition ();
		}
	
		void GenerateUniquePosition ()
		{
				Vector2 position;
				bool isOverlapping;
				do {
						isOverlapping = false;
						position = new Vector2 (); 
						// Sideways jitter of -18 to 17 units across the chosen side.
						int randomOffset = Random.Range (-RANDOM_POSITION_OFFSET, RANDOM_POSITION_OFFSET); 
						// Extra distance of 0 to 24 added to INIT_OFFSET, so the carrot lands 20
						// to 44 units from the bunny; for example, a draw of 10 on the "up" side
						// gives x = bunny.x - 30.
						int randomPositionOffset = Random.Range (0, 25); 
						switch (direction) {
						case IntroBunnyController.DIRECTION_RIGHT:
								position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x + randomOffset), Mathf.RoundToInt (BunnyController.Instance.transform.position.y + INIT_OFFSET + randomPositionOffset));
								break;
						case IntroBunnyController.DIRECTION_UP: 
								position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x - INIT_OFFSET - randomPositionOffset), Mathf.RoundToInt (BunnyController.Instance.transform.position.y + randomOffset));
								break;
						case IntroBunnyController.DIRECTION_LEFT:
								position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x + randomOffset), Mathf.RoundToInt (BunnyController.Instance.transform.position.y - INIT_OFFSET - randomPositionOffset));
								break;
						case IntroBunnyController.DIRECTION_DOWN:
								position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x + INIT_OFFSET + randomPositionOffset), Mathf.RoundToInt (BunnyController.Instance.transform.position.y + randomOffset));
								break;
						}
		
						// Overlap is tested on one axis only: x for the right/left sides and y for
						// up/down. Any carrot within 1 unit on that axis forces a redraw, whatever
						// its other coordinate.
						for (int i = 0; i < GameController.Instance.Carrots.Length; i++) {
								if (direction == IntroBunnyController.DIRECTION_RIGHT || direction == IntroBunnyController.DIRECTION_LEFT) {
										if (position.x >= GameController.Instance.Carrots [i].transform.position.x - BODY_SIZE && position.x <= GameController.Instance.Carrots [i].transform.position.x + BODY_SIZE) {
												isOverlapping = true;
										}
								} else if (direction == IntroBunnyController.DIRECTION_UP || direction == IntroBunnyController.DIRECTION_DOWN) {
										if (position.y >= GameController.Instance.Carrots [i].transform.position.y - BODY_SIZE && position.y <= GameController.Instance.Carrots [i].transform.position.y + BODY_SIZE) {
												isOverlapping = true;
										}
								}
						}
		
						for (int i = 0; i < GameController.Instance.Bulls.Length; i++) {
								if (direction == IntroBunnyController.DIRECTION_RIGHT || direction == IntroBunnyController.DIRECTION_LEFT) {
										if (position.x >= GameController.Instance.Bulls [i].transform.position.x - BODY_SIZE && position.x <= GameController.Instance.Bulls [i].transform.position.x + BODY_SIZE) {
												isOverlapping = true;
										}
								} else if (direction == IntroBunnyController.DIRECTION_UP || direction == IntroBunnyController.DIRECTION_DOWN) {
										if (position.y >= GameController.Instance.Bulls [i].transform.position.y - BODY_SIZE && position.y <= GameController.Instance.Bulls [i].transform.position.y + BODY_SIZE) {
												isOverlapping = true;
										}
								}
						}
		
						// The rose gets the same one-axis test, using its own singleton position.
						if (direction == IntroBunnyController.DIRECTION_RIGHT || direction == IntroBunnyController.DIRECTION_LEFT) {
								if (position.x >= RoseController.Instance.transform.position.x - BODY_SIZE && position.x <= RoseController.Instance.transform.position.x + BODY_SIZE) {
										isOverlapping = true;
								}
						} else if (direction == IntroBunnyController.DIRECTION_UP || direction == IntroBunnyController.DIRECTION_DOWN) {
								if (position.y >= RoseController.Instance.transform.position.y - BODY_SIZE && position.y <= RoseController.Instance.transform.position.y + BODY_SIZE) {
										isOverlapping = true;
								}
						}
				} while (isOverlapping);
		
				gameObject.transform.position = position;
		}

		void CheckBunnyOffset ()
		{
				// Example: carrot at x = 100 and bunny at x = 54 differ by 46, which is over 45,
				// so a new side and position are drawn.
				if (Mathf.Abs (gameObject.transform.position.x - BunnyController.Instance.transform.position.x) > BUNNY_OFFSET || Mathf.Abs (gameObject.transform.position.y - BunnyController.Instance.transform.position.y) > BUNNY_OFFSET)
						Init ();
		}
}
