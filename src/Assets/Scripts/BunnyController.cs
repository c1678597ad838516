/*
 * Drives the player's bunny in a Unity scene. Each frame it moves the bunny in one of four
 * directions, counts down power-up and death timers, shakes the camera as the nearest bull gets
 * close, and ties the sprite's draw order to its height on screen. Trigger contacts with objects
 * tagged Bull, Rose and Carrot end the run, score a rose or grant a power-up, while
 * ChangeDirection and ActivatePowerUp take the player's input. Power-ups are kept as one held type
 * plus a queue of pending ones, and DefaultPowers is the shared reset that expiry, death, revive
 * and each new activation pass through. InitIntro, InitGame and ContinueGame reset state for the
 * intro, a new run or a revive, and the class drives the game, UI, sound, music and tutorial
 * singletons as play goes on.
 */
using Spriter2UnityDX;
using System.Collections.Generic;
using UnityEngine;

public class BunnyController : MonoBehaviour
{
    /// <summary>
    /// Threshold on the squared distance to the nearest bull, so shaking starts within about 10.95
    /// units, the square root of 120.
    /// </summary>
    private const int BULL_SHAKE_BORDER = 120;
    /// <summary>
    /// Divisor that scales the shake strength down; ShakeGroundByBullDistance has a worked value.
    /// </summary>
    private const int BULL_SHAKE_DEVIDE = 5;

    /// <summary>
    /// Set in Awake so other controllers and the UI can reach the bunny without holding a
    /// reference.
    /// </summary>
    public static BunnyController Instance { get; set; }

    /// <summary>
    /// Pending power-ups behind powerUpType. Carrots append to the end and ActivatePowerUp takes
    /// from the front, so it works as a first-in, first-out queue.
    /// </summary>
    private List<int> powerUpStack = new List<int>();

    private Animator animatorBunny;

    public ParticleSystem particleRoses;
    public ParticleSystem particleSpeedUp;
    public ParticleSystem particleRoseBurst;
    public ParticleSystem particleCarrotBurst;
    public ParticleSystem particleDeadBurst;

    public GameObject spriterObject;

    private SpriteRenderer[] spriteRenderers;
    private EntityRenderer entityRenderer;
    public SpriteRenderer boundsSpriteRenderer;
    private SpriteRenderer spriteRenderer;
    public Sprite[] images;
    /// <summary>
    /// Particle systems found under this object: index 0 is the running dust and index 1 the dust
    /// used while hidden in the ground.
    /// </summary>
    private ParticleSystem[] particleDust;

    /// <summary>
    /// 0 is down, 1 right, 2 up and 3 left, as read by Move and CheckSpriteProperties.
    /// </summary>
    private int direction;
    private float speed;
    private bool hideInGround;
    private bool isHideColorChanged;
    private bool isScary;
    private bool isDead;
    /// <summary>
    /// Seconds left after death before the game is flagged over; set to 3 on each init or revive.
    /// </summary>
    private float isDeadTimer;

    private int indexDeadAnimation;

    /// <summary>
    /// Power-up ready to fire: 0 for none, 1 speed, 2 hide in ground, 3 scary, as ActivatePowerUp
    /// applies them.
    /// </summary>
    private int powerUpType;
    /// <summary>
    /// True while an activated power-up runs; timerCarrotBonus holds its remaining seconds.
    /// </summary>
    private bool isCarrotBonus;
    private float timerCarrotBonus;

    private float distanceBull;
    private float distanceRose;

    /// <summary>
    /// Window in seconds, counted down in Update, during which turns add to oleCount.
    /// </summary>
    private float oleTimer;
    private float oleCount;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        animatorBunny = gameObject.GetComponentInChildren<Animator>();
        spriteRenderer = spriterObject.GetComponent<SpriteRenderer>();
        spriteRenderers = spriterObject.GetComponentsInChildren<SpriteRenderer>();
        entityRenderer = spriterObject.GetComponentInChildren<EntityRenderer>();
        particleDust = gameObject.GetComponentsInChildren<ParticleSystem>();

        // Applies the saved color, tail and ear choices, which needs spriteRenderers from the
        // lookups above, so this call must come last.
        LoadAssets();
    }

    private void LateUpdate()
    {
        // LateUpdate runs after Update has moved the bunny, so the draw order uses this frame's
        // position.
        if (!hideInGround)
        {
            if (!IsDead && !GameController.Instance.IsGameOverDistanceRose)
            {                
                // A lower position on screen gives a larger sorting order. A bounds bottom at
                // screen y 300 gives -300 and one at y 100 gives -100, so the bunny draws over
                // sprites higher up the screen.
                entityRenderer.SortingOrder = (int)Camera.main.WorldToScreenPoint(boundsSpriteRenderer.bounds.min).y * -1;
            }
            else
            {
                // When dead or out of rose distance, the bunny is pushed behind the live sprites.
                entityRenderer.SortingOrder = -1000;
            }
        }
        else
        {
            // Hidden in the ground, it sits further back still.
            entityRenderer.SortingOrder = -1950;
        }
    }

    private void Update()
    {
        // While the game runs, this resumes paused effects and drives shaking, movement, power-up
        // expiry and the death countdown.
        if (GameController.Instance.GameStatus == GameStatusType.Game)
        {
            OnResume();

            // Outside the tutorial the bull check runs every frame; inside it, only at tutorial
            // step 8.
            if (!GameController.Instance.IsTutorial)
            {
                ShakeGroundByBullDistance();
            }
            else if (GameController.Instance.IsTutorial && GameController.Instance.TutorialStep == 8)
            {
                ShakeGroundByBullDistance();
            }

            // Turns the body white once, when the hide animation reaches its ground state.
            BodyColorInGround();

            // Normal play: the bunny is alive and the rose-distance game over has not been
            // reached.
            if (!IsDead && !GameController.Instance.IsGameOverDistanceRose)
            {
                Move();

                if (isCarrotBonus)
                {
                    // The UI timer gets the remaining seconds each frame, before the countdown.
                    PowerUpTimerController.Instance.UpdateTimer(timerCarrotBonus);

                    // The timer can step below zero by one frame's delta; the next frame then
                    // takes the expiry branch.
                    if (timerCarrotBonus > 0)
                    {
                        timerCarrotBonus -= Time.deltaTime;
                    }
                    else
                    {
                        SoundController.Instance.PlayPowerupSound(SoundController.PowerupSounds.Down);
                        SoundController.Instance.PlayBunnyRunSound(SoundController.BunnyRunSounds.Go, true);
                        SoundController.Instance.PlayPeopleSound(SoundController.PeopleSounds.Ooo);

                        hideInGround = false;

                        // Must come before DefaultPowers, which clears isHideColorChanged. In the
                        // other order the body would stay white and the jump-out sound would not
                        // play.
                        BodyColorAfterGround();

                        // Clears isCarrotBonus, so this expiry branch runs once per power-up.
                        DefaultPowers();

                        // Tutorial: when the first power-up wears off at step 6, the rose is
                        // brought in once.
                        if (GameController.Instance.IsTutorial && GameController.Instance.TutorialStep == 6 && !GameController.Instance.IsTutorialRose)
                        {
                            GameController.Instance.TutorialStep++;
                            RoseController.Instance.gameObject.SetActive(true);
                            RoseController.Instance.InitInTutorial();
                            GameController.Instance.IsTutorialRose = true;
                            UIController.Instance.UpdateTutorialInGameTexts();
                        }
                    }
                }

                // oleTimer counts down only while the bunny is alive, and is clamped to 0 so
                // OleEffect sees a closed window.
                if (oleTimer > 0)
                {
                    oleTimer -= Time.deltaTime;
                }
                else
                {
                    oleTimer = 0;
                }
            }
            else
            {
                // Dead or out of distance: power-ups are cleared on every frame of this branch.
                BodyColorAfterGround();

                DefaultPowers();

                // While the End_Roll death animation plays, the bunny keeps moving in its
                // direction, except after a rose-distance end.
                if (!GameController.Instance.IsGameOverDistanceRose && animatorBunny.GetCurrentAnimatorStateInfo(0).IsName("End_Roll"))
                {
                    Move();
                }
                else if (!animatorBunny.GetCurrentAnimatorStateInfo(0).IsName("End_Roll"))
                {
                    // Outside End_Roll, the running dust is hidden.
                    particleDust[0].gameObject.SetActive(false);
                }

                // Counts down the 3 seconds set at init, then flags game over, stops the
                // earth-shake sound and sets the music index to -1.
                if (isDeadTimer > 0)
                {
                    isDeadTimer -= Time.deltaTime;
                }
                else
                {
                    isDeadTimer = 0;

                    GameController.Instance.GameOver = true;

                    SoundController.Instance.PlayEarthShakeSound(false);

                    MusicController.Instance.IndexPlaySource = -1;
                }
            }
        }
        else if (GameController.Instance.GameStatus != GameStatusType.TutorialPopup)
        {
            OnPause();
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Contacts count only in play, while alive and not hidden, so the hide power-up lets bulls
        // pass but also blocks roses and carrots.
        if (GameController.Instance.GameStatus == GameStatusType.Game
           && !IsDead 
           && !hideInGround)
        {
            if (other.gameObject.tag == "Bull")
            {
                SoundController.Instance.StopBunnySound();

                // Random.Range with ints excludes the maximum, so this picks one of five death
                // animations, 0 to 4, each paired with its own sound below.
                indexDeadAnimation = Random.Range(0, 5);

                animatorBunny.SetTrigger("isDie");
                animatorBunny.SetInteger("end", indexDeadAnimation);

                // After a rose-distance end the death animation is still set above, but no sound,
                // burst, EndGame call or IsDead change follows.
                if (!GameController.Instance.IsGameOverDistanceRose)
                {
                    switch (indexDeadAnimation)
                    {
                        case 0:
                            SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.Dead1);
                            break;
                        case 1:
                            SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.Dead2);
                            break;
                        case 2:
                            SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.Dead3);
                            break;
                        case 3:
                            SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.Dead4);
                            break;
                        case 4:
                            SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.Dead5);
                            break;                            
                    }

                    SoundController.Instance.PlayPeopleSound(SoundController.PeopleSounds.Ou);

                    BurstDead(transform.position);

                    // EndGame hides the in-game UI and stops the run sounds; IsDead is then set so
                    // later contacts and input are ignored.
                    EndGame();

                    IsDead = true;                   
                }
            }

            if (other.gameObject.tag == "Rose")
            {
                // The rose particle object is switched off at init, so it is turned on before
                // Play.
                if (!particleRoses.gameObject.activeInHierarchy)
                {
                    particleRoses.gameObject.SetActive(true);
                }

                SoundController.Instance.PlayRoseSound();

                SoundController.Instance.PlayPeopleSound(SoundController.PeopleSounds.Applause);

                particleRoses.Play();

                BurstRose(transform.position);

                GameController.Instance.Score++;
                UIController.Instance.UpdateScore();
                UIController.Instance.UpdateEgoText();

                if (!GameController.Instance.IsTutorial)
                {
                    // Outside the tutorial, moves the rose and then asks the game controller to
                    // check difficulty and bulls after the score change.
                    RoseController.Instance.GenerateUniquePosition();

                    GameController.Instance.CheckDifficultyAndInitBulls();
                }

                else if (GameController.Instance.IsTutorial)
                {
                    // The first rose at the go-get-the-rose step, before a tutorial bull exists,
                    // sets up the rose and carrots, advances the step and spawns the first bull
                    // once. Later roses at that step or beyond behave as outside the tutorial.
                    if (GameController.Instance.TutorialStep == GameConstants.TUTORIAL_STEP_GO_GET_THE_ROSE && !GameController.Instance.IsTutorialBull)
                    {
                        RoseController.Instance.Init(GameController.Instance.IsDoubleRoses);

                        GameController.Instance.CarrotsInit();

                        UIController.Instance.UpdateScoreRoseObject(true);

                        GameController.Instance.TutorialStep++;

                        GameController.Instance.Bulls[0].SetActive(true);
                        GameController.Instance.Bulls[0].GetComponent<BullController>().InitInTutorial();
                        GameController.Instance.IsTutorialBull = true;
                        UIController.Instance.UpdateTutorialInGameTexts();
                    }
                    else if (GameController.Instance.TutorialStep >= GameConstants.TUTORIAL_STEP_GO_GET_THE_ROSE)
                    {
                        RoseController.Instance.GenerateUniquePosition();
                        GameController.Instance.CheckDifficultyAndInitBulls();
                    } 
                }
            }

            if (other.gameObject.tag == "Carrot")
            {
                SoundController.Instance.PlayPowerupSound(SoundController.PowerupSounds.Carrot);

                BurstCarrot(transform.position);

                // The carrot's own Init is called on pickup, before the power-up is chosen.
                other.gameObject.GetComponent<CarrotController>().Init();

                // Tutorial step 4 always grants speed (type 1), advances the step and hides the
                // carrot.
                if (GameController.Instance.IsTutorial && GameController.Instance.TutorialStep == 4)
                {
                    GameController.Instance.TutorialStep++;
                    UIController.Instance.UpdateTutorialInGameTexts();

                    powerUpType = 1;
                    other.gameObject.SetActive(false);
                }
                else if (powerUpType > 0)
                {
                    int stackType = 0;

                    do
                    {
                        // Draws 1 to 3 until the value differs from the last queued type, or from
                        // the held type when the queue is empty, so neighbours never repeat. For
                        // example, with 2 held and an empty queue, drawing 2 then 3 leaves the
                        // queue as [3].
                        stackType = powerUpStack.Count > 0 ? powerUpStack[powerUpStack.Count - 1] : powerUpType;
                        int newStackType = Random.Range(1, 4);

                        if (stackType != newStackType)
                        {
                            powerUpStack.Add(newStackType);
                            break;
                        }

                    } while (true);

                }
                else
                {
                    // Empty hand: the new power-up becomes the held one directly.
                    powerUpType = Random.Range(1, 4);
                }

                UIController.Instance.UpdatePowerUpButton(true, powerUpType);
                UIController.Instance.UpdatePowerUpStackButtons(true, powerUpStack);
            }
        }
    }

    public int Direction
    {
        get { return direction; }
        set { direction = value; }
    }

    public bool IsScary
    {
        get { return isScary; }
        set { isScary = value; }
    }

    public bool IsDead
    {
        get { return isDead; }
        set { isDead = value; }
    }

    /// <summary>
    /// Resets the bunny for the intro: at the origin, facing down, at base speed, with no
    /// power-ups. Unlike InitGame, it leaves the UI, the sounds and the dead burst alone and does
    /// not start the dust.
    /// </summary>
    public void InitIntro()
    {
        animatorBunny.Rebind();

        Direction = 0;

        transform.position = new Vector2(0, 0);

        speed = 3f;

        hideInGround = false;
        isHideColorChanged = false;
        isScary = false;
        isDead = false;
        isDeadTimer = 3;
        indexDeadAnimation = 0;
        powerUpType = 0;
        powerUpStack.Clear();
        isCarrotBonus = false;
        timerCarrotBonus = 0f;
        distanceBull = 0f;
        distanceRose = 0f;
        oleCount = 0;
        oleTimer = 0;

        // Runs after Direction and the flags are cleared, so the sprite faces down with Run set to
        // 1.
        CheckSpriteProperties();

        particleDust[0].gameObject.SetActive(false);
        particleDust[1].gameObject.SetActive(false);
        particleRoses.gameObject.SetActive(false);
        particleRoseBurst.gameObject.SetActive(false);
        particleSpeedUp.gameObject.SetActive(false);
        particleCarrotBurst.gameObject.SetActive(false);
    }

    /// <summary>
    /// Full reset for a new run, which then starts the running dust, the animator, music index 1
    /// and the run sound.
    /// </summary>
    public void InitGame()
    {
        animatorBunny.Rebind();

        Direction = 0;
        speed = 3f;
        hideInGround = false;
        isHideColorChanged = false;
        IsScary = false;
        isCarrotBonus = false;
        timerCarrotBonus = 0f;
        transform.position = new Vector2(0, 0);
        IsDead = false;
        isDeadTimer = 3;
        distanceBull = 0;
        distanceRose = 0;
        powerUpType = 0;
        indexDeadAnimation = 0;
        powerUpStack.Clear();
        oleCount = 0;
        oleTimer = 0;

        // The power-up button shows only outside the tutorial; the queue buttons start hidden.
        UIController.Instance.UpdatePowerUpButton(GameController.Instance.IsTutorial ? false : true, powerUpType);
        UIController.Instance.UpdatePowerUpStackButtons(false, powerUpStack);

        CheckSpriteProperties();

        // Every effect is switched off first, then the running dust alone is switched back on and
        // restarted.
        particleDust[0].gameObject.SetActive(false);
        particleDust[1].gameObject.SetActive(false);
        particleRoses.gameObject.SetActive(false);
        particleRoseBurst.gameObject.SetActive(false);
        particleSpeedUp.gameObject.SetActive(false);
        particleCarrotBurst.gameObject.SetActive(false);
        particleDeadBurst.gameObject.SetActive(false);

        if (!particleDust[0].gameObject.activeInHierarchy)
        {
            particleDust[0].gameObject.SetActive(true);
        }

        particleDust[0].Play();

        // Re-enables the animator in case OnPause disabled it.
        animatorBunny.enabled = true;

        MusicController.Instance.IndexPlaySource = 1;

        SoundController.Instance.PlayBunnyRunSound(SoundController.BunnyRunSounds.Go, true);
    }

    /// <summary>
    /// Revives the bunny after a death at its current position and direction, keeping the held and
    /// queued power-ups, and restores the in-game UI that EndGame hid.
    /// </summary>
    public void ContinueGame()
    {
        animatorBunny.Rebind();

        IsDead = false;
        isDeadTimer = 3;
        distanceRose = 0;

        // Also restores base speed, facing and the running dust.
        DefaultPowers();

        oleCount = 0;
        oleTimer = 0;

        particleDust[0].gameObject.SetActive(false);
        particleDust[1].gameObject.SetActive(false);
        particleRoses.gameObject.SetActive(false);
        particleRoseBurst.gameObject.SetActive(false);
        particleSpeedUp.gameObject.SetActive(false);
        particleCarrotBurst.gameObject.SetActive(false);
        particleDeadBurst.gameObject.SetActive(false);

        if (!particleDust[0].gameObject.activeInHierarchy)
        {
            particleDust[0].gameObject.SetActive(true);
        }

        particleDust[0].Play();

        UIController.Instance.UpdatePowerUpButton(true, powerUpType);
        UIController.Instance.UpdatePowerUpStackButtons(true, powerUpStack);
        UIController.Instance.UpdateScoreRoseObject(true);
        UIController.Instance.UpdatePauseButton(true);
        
        animatorBunny.enabled = true;

        SoundController.Instance.PlayPeopleSound(SoundController.PeopleSounds.YealReborn);

        MusicController.Instance.IndexPlaySource = 1;

        SoundController.Instance.PlayBunnyRunSound(SoundController.BunnyRunSounds.Go, true);
    }

    /// <summary>
    /// Shared by bull death and DistanceOver: stops the music and the run loop, and hides the
    /// power-up, queue, rose-score and pause UI.
    /// </summary>
    private void EndGame()
    {
        MusicController.Instance.IndexPlaySource = -1;

        SoundController.Instance.PlayBunnyRunSound(SoundController.BunnyRunSounds.Go, false);

        UIController.Instance.UpdatePowerUpButton(false, 0);

        UIController.Instance.UpdatePowerUpStackButtons(false, powerUpStack);

        UIController.Instance.UpdateScoreRoseObject(false);

        UIController.Instance.UpdatePauseButton(false);

        speed = 9;       
    }

    private void Move()
    {
        // Translates in local space along the axis for Direction at speed units per second; for
        // example, speed 3 at 60 frames per second moves 0.05 units per frame. Values outside 0 to
        // 3 leave the bunny still.
        switch (Direction)
        {
            case 0:
                transform.Translate(Vector2.down * speed * Time.deltaTime);
                break;
            case 1:
                transform.Translate(Vector2.right * speed * Time.deltaTime);
                break;
            case 2:
                transform.Translate(Vector2.up * speed * Time.deltaTime);
                break;
            case 3:
                transform.Translate(Vector2.left * speed * Time.deltaTime);
                break;
        }
    }

    private void BodyColorInGround()
    {
        // Called every frame, but tints only once per hide, guarded by isHideColorChanged.
        if (hideInGround)
        {
            if (animatorBunny.GetCurrentAnimatorStateInfo(0).IsName("Pre-Ground") && !isHideColorChanged)
            {
                foreach (SpriteRenderer spriteRenderer in spriteRenderers)
                {
                    // Only the renderer named front_body is recolored.
                    if (spriteRenderer.gameObject.name == "front_body")
                    {
                        spriteRenderer.color = Color.white;
                    }
                }

                isHideColorChanged = true;
            }
        }
    }

    private void BodyColorAfterGround()
    {
        // Replaces the white tint with the saved bunny color and plays the jump-out sound, but
        // only if the tint was applied.
        if (isHideColorChanged)
        {
            foreach (SpriteRenderer spriteRenderer in spriteRenderers)
            {
                if (spriteRenderer.gameObject.name == "front_body")
                {
                    spriteRenderer.color = CustomizeBunnyController.Instance.bunnyColors[GamePreferences.Instance.BunnyColor];
                }
            }

            SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.JumpOut);

            isHideColorChanged = false;
        }
    }

    private void ShakeGroundByBullDistance()
    {
        // Squared distance to the nearest active bull. For example, 20 gives (120 - 20) / 100 / 5
        // = 0.2 shake, 119 gives 0.002, and from 120 up the shake stops.
        distanceBull = (transform.position - GetClosestBull(GameController.Instance.Bulls).position).sqrMagnitude;

        if (distanceBull < BULL_SHAKE_BORDER)
        {            
            CameraController.Instance.ShakeOn((BULL_SHAKE_BORDER - distanceBull) / 100 / BULL_SHAKE_DEVIDE);

            // Switches music only between index 1 and 2; while an index from 3 to 5 or -1 is set,
            // bull distance leaves the music and sounds alone.
            if (MusicController.Instance.IndexPlaySource == 1)
            {
                MusicController.Instance.IndexPlaySource = 2;

                SoundController.Instance.PlayBullSound(SoundController.BullSounds.Show);
                SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.YealMore);
                SoundController.Instance.PlayEarthShakeSound(true);
            }
        }
        else
        {
            CameraController.Instance.ShakeOff();            

            if (MusicController.Instance.IndexPlaySource == 2)
            {
                MusicController.Instance.IndexPlaySource = 1;

                SoundController.Instance.PlayEarthShakeSound(false);
            }
        }
    }

    private Transform GetClosestBull(GameObject[] bulls)
    {
        // Linear scan over active bulls by true distance; returns null when none are active.
        Transform closestBull = null;
        float distanceClosest = Mathf.Infinity;
        Vector3 currentPosition = transform.position;

        foreach (GameObject bull in bulls)
        {
            if (bull.activeInHierarchy)
            {
                float distance = Vector3.Distance(bull.transform.position, currentPosition);

                if (distance < distanceClosest)
                {
                    closestBull = bull.transform;
                    distanceClosest = distance;
                }
            }
        }

        return closestBull;
    }

    private void CheckSpriteProperties()
    {
        // Faces the sprite by scale: right and left flip x negative, and Run is 1 for down and
        // right, 0 for up and left. Skipped while dead or hidden, so callers must clear those
        // flags first for it to take effect.
        if (!IsDead && !hideInGround)
        {
            // Abs keeps the scale size, so repeated flips never compound.
            var x = Mathf.Abs(spriterObject.transform.localScale.x);

            switch (Direction)
            {
                case 0:
                    spriterObject.transform.localScale = new Vector2(x, x);
                    animatorBunny.SetFloat("Run", 1);
                    break;
                case 1:
                    spriterObject.transform.localScale = new Vector2(-x, x);
                    animatorBunny.SetFloat("Run", 1);
                    break;
                case 2:
                    spriterObject.transform.localScale = new Vector2(x, x);
                    animatorBunny.SetFloat("Run", 0);
                    break;
                case 3:
                    spriterObject.transform.localScale = new Vector2(-x, x);
                    animatorBunny.SetFloat("Run", 0);
                    break;
            }
        }
    }

    private void DefaultPowers()
    {
        // Cancels any active power-up: base speed 3, not hidden, not scary, timer 0, running dust
        // back at 40 particles and the hide dust stopped.
        animatorBunny.SetInteger("powerup", 0);

        speed = 3;
        hideInGround = false;
        isHideColorChanged = false;
        IsScary = false;
        timerCarrotBonus = 0;

        // hideInGround is already cleared here, so facing and Run are restored.
        CheckSpriteProperties();

        isCarrotBonus = false;

        particleSpeedUp.Stop();

        if(!particleDust[0].gameObject.activeInHierarchy)
        {
            particleDust[0].gameObject.SetActive(true);
        }

        particleDust[0].maxParticles = 40;
        particleDust[0].Play();

        particleDust[1].Stop();

        PowerUpTimerController.Instance.UpdateTimer(0);

        // Music indices above 2, the values ActivatePowerUp sets, drop back to 1; indices 1 and 2
        // are kept.
        if (MusicController.Instance.IndexPlaySource > 2)
        {
            MusicController.Instance.IndexPlaySource = 1;
        }
    }

    private void OleEffect()
    {
        // Counts turns made with no power-up timer. Four turns within the 2.5-second window opened
        // by the first one play the cheer and reset. For example, turns at 0, 0.6, 1.4 and 2.2
        // seconds reach 4, while a turn at 3 seconds would open a new window with a count of 1.
        if (timerCarrotBonus == 0)
        {
            if (oleTimer > 0)
            {
                oleCount++;
            }
            else
            {
                oleTimer = 2.5f;
                oleCount = 1;
            }

            if (oleCount >= 4)
            {
                SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.Ole);
                SoundController.Instance.PlayPeopleSound(SoundController.PeopleSounds.Yeah);
                oleTimer = 0;
                oleCount = 0;
            }
        }
        else
        {
            // A running or just-expired timer, anything but exactly 0, clears the count.
            oleTimer = 0;
            oleCount = 0;
        }
    }

    public void BurstRose(Vector2 position)
    {
        // Init switches this object off, so it is turned on before the burst is moved to the given
        // point and played.
        if (!particleRoseBurst.gameObject.activeInHierarchy)
        {
            particleRoseBurst.gameObject.SetActive(true);
        }

        particleRoseBurst.gameObject.transform.position = position;
        particleRoseBurst.Play();
    }

    private void BurstCarrot(Vector2 position)
    {
        // Same pattern as BurstRose, for carrot pickups.
        if (!particleCarrotBurst.gameObject.activeInHierarchy)
        {
            particleCarrotBurst.gameObject.SetActive(true);
        }

        particleCarrotBurst.gameObject.transform.position = position;
        particleCarrotBurst.Play();
    }

    private void BurstDead(Vector2 position)
    {
        // Same pattern, for the bull death.
        if (!particleDeadBurst.gameObject.activeInHierarchy)
        {
            particleDeadBurst.gameObject.SetActive(true);
        }

        particleDeadBurst.gameObject.transform.position = position;
        particleDeadBurst.Play();
    }

    public void ChangeDirection()
    {
        if (!IsDead)
        {
            // Cycles down, right, up, left and back, so Direction 3 wraps to 0; facing is
            // refreshed and the turn counter is fed.
            Direction++;

            if (Direction > 3)
            {
                Direction = 0;
            }

            CheckSpriteProperties();

            OleEffect();

            // In the tutorial each turn advances the step while it is below 4; reaching 4 spawns
            // the first carrot once.
            if (GameController.Instance.IsTutorial && GameController.Instance.TutorialStep < 4)
            {
                GameController.Instance.TutorialStep++;
                UIController.Instance.UpdateTutorialInGameTexts();

                if (GameController.Instance.TutorialStep == 4 && !GameController.Instance.IsTutorialCarrot)
                {
                    GameController.Instance.Carrots[0].SetActive(true);
                    GameController.Instance.Carrots[0].GetComponent<CarrotController>().InitInTutorial();
                    GameController.Instance.IsTutorialCarrot = true;
                }
            }
        }
    }

    public void ActivatePowerUp()
    {        
        if (!IsDead)
        {
            // Fires the held power-up for 7 seconds and promotes the front of the queue; with
            // nothing held, the call does nothing.
            if (powerUpType > 0)
            {
                // Runs first so a new power-up replaces any active one.
                DefaultPowers();

                SoundController.Instance.StopBunnySound();

                // The color is set directly because DefaultPowers has already cleared the flag
                // BodyColorAfterGround checks.
                foreach (SpriteRenderer spriteRenderer in spriteRenderers)
                {
                    if (spriteRenderer.gameObject.name == "front_body")
                    {
                        spriteRenderer.color = CustomizeBunnyController.Instance.bunnyColors[GamePreferences.Instance.BunnyColor];
                    }
                }

                switch (powerUpType)
                {
                    case 1:
                        // Speed: 7 instead of 3, with its particle effect and the faster run loop.
                        speed = 7;
                        if (!particleSpeedUp.gameObject.activeInHierarchy)
                        {
                            particleSpeedUp.gameObject.SetActive(true);
                        }
                        particleSpeedUp.Play();                        
                        animatorBunny.SetInteger("powerup", 1);
                        MusicController.Instance.IndexPlaySource = 3;
                        SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.Yeal);
                        SoundController.Instance.PlayBunnyRunSound(SoundController.BunnyRunSounds.GoFaster, true);

                        break;
                    case 2:
                        // Hide: OnTriggerEnter2D ignores contacts and LateUpdate draws the bunny
                        // furthest back. The dust switches from emitter 0 to 1 and the run loop
                        // stops.
                        hideInGround = true;
                        CheckSpriteProperties();

                        particleDust[0].Stop();
                        if (!particleDust[1].gameObject.activeInHierarchy)
                        {
                            particleDust[1].gameObject.SetActive(true);
                        }
                        particleDust[1].Play();

                        animatorBunny.SetInteger("powerup", 2);
                        MusicController.Instance.IndexPlaySource = 4;
                        SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.JumpIn);
                        SoundController.Instance.PlayBunnyRunSound(SoundController.BunnyRunSounds.Go, false);

                        break;
                    case 3:
                        // Scary: slower at 2, sets IsScary and thins the running dust to 5
                        // particles.
                        speed = 2;
                        IsScary = true;
                        animatorBunny.SetInteger("powerup", 3);
                        particleDust[0].maxParticles = 5;
                        MusicController.Instance.IndexPlaySource = 5;
                        SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.Scary);
                        break;
                    default:
                        break;
                }

                SoundController.Instance.PlayPowerupSound(SoundController.PowerupSounds.Up);

                // Update counts these 7 seconds down and then expires the power-up.
                timerCarrotBonus = 7f;
                isCarrotBonus = true;

                if (powerUpStack.Count > 0)
                {
                    // Takes the queue's front entry, since IndexOf of the first element is 0; with
                    // an empty queue, nothing is held.
                    powerUpType = powerUpStack[0];
                    powerUpStack.RemoveAt(powerUpStack.IndexOf(powerUpStack[0]));
                }
                else
                {
                    powerUpType = 0;
                }

                UIController.Instance.UpdatePowerUpButton(true, powerUpType);

                UIController.Instance.UpdatePowerUpStackButtons(true, powerUpStack);

                // The integer cast passes 7 to the UI timer.
                PowerUpTimerController.Instance.StartTimer((int)timerCarrotBonus);

                // Tutorial step 5 advances when a power-up is first fired.
                if (GameController.Instance.IsTutorial && GameController.Instance.TutorialStep == 5)
                {
                    GameController.Instance.TutorialStep++;
                    UIController.Instance.UpdateTutorialInGameTexts();
                }
            }
        }
    }

    private void LoadAssets()
    {
        // The saved preference indices index CustomizeBunnyController's arrays directly.
        ChangeBunnyColor(GamePreferences.Instance.BunnyColor);
        ChangeBunnyTail(GamePreferences.Instance.BunnyTail);
        ChangeBunnyEar(GamePreferences.Instance.BunnyEar);
    }

    private void OnPause()
    {
        // Pauses only effects that are playing and disables the animator; OnResume reverses these,
        // and each guard makes repeated calls leave state unchanged.
        if (particleRoses.isPlaying)
        {
            particleRoses.Pause();
        }

        if (particleSpeedUp.isPlaying)
        {
            particleSpeedUp.Pause();
        }

        if (particleRoseBurst.isPlaying)
        {
            particleRoseBurst.Pause();
        }

        if (particleCarrotBurst.isPlaying)
        {
            particleCarrotBurst.Pause();
        }

        if (particleDust[0].isPlaying)
        {
            particleDust[0].Pause();
        }

        if (particleDust[1].isPlaying)
        {
            particleDust[1].Pause();
        }

        if (animatorBunny.isActiveAndEnabled)
        {
            animatorBunny.enabled = false;
        }
    }

    private void OnResume()
    {
        // Called every frame in play, this restarts only effects left paused by OnPause.
        if (particleRoses.isPaused)
        {
            particleRoses.Play();
        }

        if (particleSpeedUp.isPaused)
        {
            particleSpeedUp.Play();
        }

        if (particleRoseBurst.isPaused)
        {
            particleRoseBurst.Play();
        }

        if (particleCarrotBurst.isPaused)
        {
            particleCarrotBurst.Play();
        }

        if (particleDust[0].isPaused)
        {
            particleDust[0].Play();
        }

        if (particleDust[1].isPaused)
        {
            particleDust[1].Play();
        }

        if (!animatorBunny.isActiveAndEnabled)
        {
            animatorBunny.enabled = true;
        }
    }

    public void ChangeBunnyColor(int index)
    {
        // Tints the body, both cheeks, both ears, both hands and the tail with the same palette
        // entry; parts are matched by exact GameObject name.
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            switch (spriteRenderer.gameObject.name)
            {
                case "front_body":
                    spriteRenderer.color = CustomizeBunnyController.Instance.bunnyColors[index];
                    break;
                case "front_left_cheek_000":
                    spriteRenderer.color = CustomizeBunnyController.Instance.bunnyColors[index];
                    break;
                case "front_right_cheek_000":
                    spriteRenderer.color = CustomizeBunnyController.Instance.bunnyColors[index];
                    break;
                case "front_left_ear_000":
                    spriteRenderer.color = CustomizeBunnyController.Instance.bunnyColors[index];
                    break;
                case "front_right_ear_000":
                    spriteRenderer.color = CustomizeBunnyController.Instance.bunnyColors[index];
                    break;
                case "front_left_hand_000":
                    spriteRenderer.color = CustomizeBunnyController.Instance.bunnyColors[index];
                    break;
                case "front_right_hand_000":
                    spriteRenderer.color = CustomizeBunnyController.Instance.bunnyColors[index];
                    break;
                case "tail":
                    spriteRenderer.color = CustomizeBunnyController.Instance.bunnyColors[index];
                    break;
            }
        }
    }

    public void ChangeBunnyTail(int index)
    {
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            // Swaps the sprite on every renderer named tail.
            if (spriteRenderer.gameObject.name == "tail")
            {
                spriteRenderer.sprite = CustomizeBunnyController.Instance.bunnyTails[index];
            }
        }
    }

    public void ChangeBunnyEar(int index)
    {
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            // Both ears get the same sprite.
            if (spriteRenderer.gameObject.name == "front_left_ear_000" || spriteRenderer.gameObject.name == "front_right_ear_000")
            {
                spriteRenderer.sprite = CustomizeBunnyController.Instance.bunnyEars[index];
            }
        }
    }

    public void DistanceOver()
    {
        // Restores color and clears power-ups first, in the order Update also uses. It then
        // triggers the distance death, stops the bunny and its dust, plays the end sounds and
        // hides the UI through EndGame. IsDead is left unchanged, since Update's end branch also
        // reads the game controller's IsGameOverDistanceRose.
        BodyColorAfterGround();
        DefaultPowers();
        animatorBunny.SetTrigger("isDistanceDie");        
        speed = 0;
        particleDust[0].Stop();

        SoundController.Instance.PlayBunnySound(SoundController.BunnySounds.Wau);
        SoundController.Instance.PlayBunnyRunSound(SoundController.BunnyRunSounds.Go, false);       
        SoundController.Instance.PlayWrongDirectionEndSound();
        EndGame();
    }
}
