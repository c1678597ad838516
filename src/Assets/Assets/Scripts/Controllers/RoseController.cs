/*
 * Places the rose game object on whole-number coordinates relative to BunnyController.Instance and
 * publishes itself through the static Instance in Awake. InitIntro and InitInTutorial use fixed
 * spots, while Init stores two distances and calls GenerateUniquePosition. That method picks a
 * random side of the bunny and retries until IsPositionBlocked finds no bull or carrot in the same
 * lane. The two methods share the direction field, so it must be set before each check.
 */
using System;
using UnityEngine;

public class RoseController : MonoBehaviour {
    /// <summary>
    /// Half-width of a lane: a coordinate within 1 of an obstacle's, a 3-unit band, counts as
    /// blocked.
    /// </summary>
    private const int BODY_SIZE = 1;

    public static RoseController Instance { get; set; }

    public GameObject spriteObject;

    private int initOffset;
    private int randomPositionOffset;
    /// <summary>
    /// Side of the bunny for the current candidate: 0 is +y, 1 is -x, 2 is -y, 3 is +x.
    /// </summary>
    private int direction;

    private void Awake() {
        RoseController.Instance = this;
    }

    public void InitIntro() {
        transform.position = new Vector2(2, 22);
    }

    public void InitInTutorial() {
        transform.position = new Vector2(Mathf.RoundToInt(BunnyController.Instance.transform.position.x), Mathf.RoundToInt(BunnyController.Instance.transform.position.y - 20));
    }

    /// <summary>
    /// With moreRoses the rose sits 15 units out with a lateral spread of 7, otherwise 18 and 9.
    /// </summary>
    public void Init(bool moreRoses) {
        initOffset = moreRoses ? 15 : 18;
        randomPositionOffset = moreRoses ? 7 : 9;
        GenerateUniquePosition();
    }

    public void GenerateUniquePosition() {
        var p = new Vector2();
        do {
            // Integer Range excludes its maximum, so direction is 0 to 3 and offsetRandom runs
            // from -randomPositionOffset to randomPositionOffset - 1.
            direction = UnityEngine.Random.Range(0, 4);
            p = new Vector2();
            var offsetRandom = UnityEngine.Random.Range(-randomPositionOffset, randomPositionOffset);

            switch(direction) {
                case 0:
                    // Example: bunny at (10, 5), initOffset 18, offsetRandom 3 gives (13, 23).
                    p = new Vector2(Mathf.RoundToInt(BunnyController.Instance.transform.position.x + offsetRandom), Mathf.RoundToInt(BunnyController.Instance.transform.position.y + initOffset));
                    break;
                case 1:
                    p = new Vector2(Mathf.RoundToInt(BunnyController.Instance.transform.position.x - initOffset), Mathf.RoundToInt(BunnyController.Instance.transform.position.y + offsetRandom));
                    break;
                case 2:
                    p = new Vector2(Mathf.RoundToInt(BunnyController.Instance.transform.position.x + offsetRandom), Mathf.RoundToInt(BunnyController.Instance.transform.position.y - initOffset));
                    break;
                case 3:
                    p = new Vector2(Mathf.RoundToInt(BunnyController.Instance.transform.position.x + initOffset), Mathf.RoundToInt(BunnyController.Instance.transform.position.y + offsetRandom));
                    break;
            }
        } while(IsPositionBlocked(p));
        transform.position = p;
    }

    private bool IsPositionBlocked(Vector2 p) {
        for(var i = 0; i < GameController.Instance.Bulls.Length; i++) {
            // Upward and downward placements block on a shared x column, sideways ones on a shared
            // y row.
            if(direction == 0 || direction == 2) {
                if(p.x >= GameController.Instance.Bulls[i].transform.position.x - BODY_SIZE && p.x <= GameController.Instance.Bulls[i].transform.position.x + BODY_SIZE) {
                    return true;
                }
            }
            else if(direction == 1 || direction == 3) {
                if(p.y >= GameController.Instance.Bulls[i].transform.position.y - BODY_SIZE && p.y <= GameController.Instance.Bulls[i].transform.position.y + BODY_SIZE) {
                    return true;
                }
            }
        }
        for(var j = 0; j < GameController.Instance.Carrots.Length; j++) {
            if(direction == 0 || direction == 2) {
                if(p.x >= GameController.Instance.Carrots[j].transform.position.x - BODY_SIZE && p.x <= GameController.Instance.Carrots[j].transform.position.x + BODY_SIZE) {
                    return true;
                }
            }
            else if(direction == 1 || direction == 3) {
                if(p.y >= GameController.Instance.Carrots[j].transform.position.y - BODY_SIZE && p.y <= GameController.Instance.Carrots[j].transform.position.y + BODY_SIZE) {
                    return true;
                }
            }
        }
        return false;
    }
}
