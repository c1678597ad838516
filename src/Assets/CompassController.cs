using UnityEngine;

public class CompassController : MonoBehaviour
{
		public Transform target;
		Vector3 diff;
		Vector3 offset;
		float rotationZ;
		float distance;
		const int VISIBILITY_CLOSE_DISTANCE = 40;
		const int ALERT_DISTANCE = 8000; // Only works with sqrMagnitude
		const int MAX_DISTANCE = 11000; // Only works with sqrMagnitude

		bool isWarning = false;

		Animator animatorCompass;

		void Start ()
		{
				offset = transform.position - Camera.main.transform.position;
				animatorCompass = gameObject.GetComponent<Animator> ();
		}

		void LateUpdate ()
		{
				transform.position = Camera.main.transform.position + offset;
		}

		void Update ()
		{
				if (GameController.Instance.GameStatus == GameConstants.GAME_STATUS_INIT_INTRO) {
						DrawCompass (false);
						isWarning = false;
				} else if (GameController.Instance.GameStatus == GameConstants.GAME_STATUS_PLAY) {
						if (!BunnyController.Instance.IsDead) {
								// Compass returns only until the bunny are alive
								if (!GameController.Instance.IsTutorial) {
										// When not in tutorial
										FollowRotation ();
										VisibilityBehavior ();
								} else {
										// Is in tutorial
										if (GameController.Instance.TutorialStep >= GameConstants.TUTORIAL_STEP_GO_GET_THE_ROSE) {
												// If tutorial is at rose step
												FollowRotation ();
												VisibilityBehavior ();
										} else {
												// Tutorial initial steps
												DrawCompass (false);
										}
								}
						} else {
                				DrawCompass (false);
						}
				}
		}

		void FollowRotation ()
		{
				// Get the difference between the 2 points
				diff = target.position - transform.position;
		
				// Normalize the result to a vector of length 1
				diff.Normalize ();
		
				// Calculate de angle rotation in radians and convert to degrees 
				rotationZ = Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg;
		
				// Apply the calculated angle on the compass and correct the rotation of the sprite 
				transform.rotation = Quaternion.Euler (0f, 0f, rotationZ - GameConstants.COMPASS_SPRITE_ROTATION_OFFSET);
		}

		void VisibilityBehavior ()
		{
				// Get the distance between the two objects
				distance = (transform.position - target.position).sqrMagnitude;

				if (distance < VISIBILITY_CLOSE_DISTANCE) {
						// If the rose is too close the compass are not visible
						DrawCompass (false);
				} else if (distance >= ALERT_DISTANCE && distance < MAX_DISTANCE) {
						// If the rose is near of the distance limit
						if (!GameController.Instance.IsGameOverDistanceRose) {
								DrawCompass (true);
								if (!isWarning) {
										// Show the banner distance alert text
										UIController.Instance.ShowDistanceWarning (true);
										// Play the wrong direction sound
										SoundController.Instance.PlayWrongDirectionSound (true);
										isWarning = true;
								}
								// Play the specific compass animation at first (These animations are exclusive, only one is playing)
								animatorCompass.Play (GameConstants.ANIM_COMPASS_WARNING);
						}
				} else if (distance > MAX_DISTANCE) {
						// If the rose get distant to the bunny (when here, the analytic game is over and the timer are playing to continue)
						if (!GameController.Instance.IsGameOverDistanceRose) {
								DrawCompass (false);
								// Hide the banner distance alert text
								if (isWarning) {
										// Hide the banner distance alert text
										UIController.Instance.ShowDistanceWarning (false);
										// Stop the wrong direction sound
										SoundController.Instance.PlayWrongDirectionSound (false);
										isWarning = false;
								}
								// Game over by the distance when is necessary
								BunnyController.Instance.DistanceOver ();
								GameController.Instance.IsGameOverDistanceRose = true;
						}
				} else {
						DrawCompass (true);
						// Play the final compass animation (These animations are exclusive, only one is playing)
						animatorCompass.Play (GameConstants.ANIM_COMPASS_IDLE);
						// Hide the banner distance alert text
						if (isWarning) {
								// Hide the banner distance alert text
								UIController.Instance.ShowDistanceWarning (false);
								// Stop the wrong direction sound
								SoundController.Instance.PlayWrongDirectionSound (false);
								isWarning = false;
						}
				}
		}

		public void DrawCompass (bool enabled)
		{
				gameObject.GetComponent<SpriteRenderer> ().enabled = enabled;
		}
}
