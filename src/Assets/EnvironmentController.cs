/*
 * Scatters the scenery objects, which are the children of this object, around the bunny. Start
 * caches the children, so Init must come after Start. Init places each child at random near the
 * bunny. During play, Update checks each child and moves any that falls too far behind to a strip
 * beside the bunny, chosen by the bunny's current direction. Both placement methods redraw while
 * the new spot lands inside the square of another child.
 */
using UnityEngine;

public class EnvironmentController : MonoBehaviour
{
		public static EnvironmentController Instance { get; set; }
		GameObject[] envObjects;

		/// <summary>
		/// Largest distance allowed on either axis between a child and the bunny before that child
		/// is moved.
		/// </summary>
		const int BUNNY_OFFSET = 30;
		const int INIT_OFFSET = 20;
		const int RANDOM_POSITION_OFFSET_INIT = 30;	
		const int RANDOM_POSITION_OFFSET_PLAY = 70;	
		/// <summary>
		/// Half-size of the square around another child that a new position may not enter.
		/// </summary>
		const int BODY_SIZE = 6;

		void Awake ()
		{
				Instance = this;
		}

		void Start ()
		{
				// Children are read once here, so objects added under this transform later are
				// never managed.
				envObjects = new GameObject[transform.childCount];
				for (int i = 0; i < transform.childCount; i++) {
						envObjects [i] = transform.GetChild (i).gameObject;
				}
		}

		void Update ()
		{
				if (GameController.Instance.GameStatus == GameConstants.GAME_STATUS_PLAY) {
						// Check if some env object is out of the bunny offset and if is run generate new position
						CheckBunnyOffset ();
				}
		}

		public void Init ()
		{
				for (int i = 0; i < envObjects.Length; i++) {
						GenerateUniqueEnvPositionStart (envObjects [i].transform);
				}
		}

		void CheckBunnyOffset ()
		{
				for (int i = 0; i < envObjects.Length; i++) {
						if (Mathf.Abs (envObjects [i].transform.position.x - BunnyController.Instance.transform.position.x) > BUNNY_OFFSET || Mathf.Abs (envObjects [i].transform.position.y - BunnyController.Instance.transform.position.y) > BUNNY_OFFSET) {
								GenerateUniqueEnvPosition (envObjects [i].transform);
						}
				}
		}

		void GenerateUniqueEnvPositionStart (Transform t)
		{
				Vector2 position;
				bool isOverlapping;
				do {
						isOverlapping = false;
						position = new Vector2 (); 
						// Each axis gets a random offset of -30 to 29 from the bunny, rounded to
						// whole units. For example, a bunny at (10, 5) with draws of 7 and -12
						// gives (17, -7).
						position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x + Random.Range (-RANDOM_POSITION_OFFSET_INIT, RANDOM_POSITION_OFFSET_INIT)), Mathf.RoundToInt (BunnyController.Instance.transform.position.y + Random.Range (-RANDOM_POSITION_OFFSET_INIT, RANDOM_POSITION_OFFSET_INIT)));

						// Compares against the current spots of all other children, including ones
						// Init has not moved yet.
						for (int i = 0; i < envObjects.Length; i++) {
								// Skips the object being placed, so its own old position never
								// blocks the new one.
								if (!t.Equals (envObjects [i].transform)) {
										if (position.x >= envObjects [i].transform.position.x - BODY_SIZE && position.x <= envObjects [i].transform.position.x + BODY_SIZE) {
												if (position.y >= envObjects [i].transform.position.y - BODY_SIZE && position.y <= envObjects [i].transform.position.y + BODY_SIZE) {
														isOverlapping = true;
												}
										}
								}
						}
				} while (isOverlapping);
		
				t.position = position;
		}
	
		void GenerateUniqueEnvPosition (Transform t)
		{
				Vector2 position;
				bool isOverlapping;
				do {
						isOverlapping = false;
						position = new Vector2 (); 
						// Spread of -70 to 69 along the strip; the other axis is held at 20 units
						// from the bunny.
						int randomOffset = Random.Range (-RANDOM_POSITION_OFFSET_PLAY, RANDOM_POSITION_OFFSET_PLAY); 
			
						switch (BunnyController.Instance.Direction) {
						case IntroBunnyController.DIRECTION_RIGHT:
								// Example for the right-facing case: a bunny at (0, 0) with an
								// offset of 12 gives (12, -20).
								position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x + randomOffset), Mathf.RoundToInt (BunnyController.Instance.transform.position.y - INIT_OFFSET));
								break;
						case IntroBunnyController.DIRECTION_UP: 
								position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x + INIT_OFFSET), Mathf.RoundToInt (BunnyController.Instance.transform.position.y + randomOffset));
								break;
						case IntroBunnyController.DIRECTION_LEFT:
								position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x + randomOffset), Mathf.RoundToInt (BunnyController.Instance.transform.position.y + INIT_OFFSET));
								break;
						case IntroBunnyController.DIRECTION_DOWN:
								position = new Vector2 (Mathf.RoundToInt (BunnyController.Instance.transform.position.x - INIT_OFFSET), Mathf.RoundToInt (BunnyController.Instance.transform.position.y + randomOffset));
								break;
						}
		
						for (int i = 0; i < envObjects.Length; i++) {
								if (!t.Equals (envObjects [i].transform)) {
										if (position.x >= envObjects [i].transform.position.x - BODY_SIZE && position.x <= envObjects [i].transform.position.x + BODY_SIZE) {
												if (position.y >= envObjects [i].transform.position.y - BODY_SIZE && position.y <= envObjects [i].transform.position.y + BODY_SIZE) {
														isOverlapping = true;
												}
										}
								}
						}
				} while (isOverlapping);
		
				t.position = position;
		}
}
