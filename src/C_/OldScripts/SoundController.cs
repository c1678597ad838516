/*
 * Central audio hub reached through a static Instance. Gameplay code calls the Play and Stop
 * methods with an enum value, which picks a clip by its integer position in the matching inspector
 * array and plays it on a dedicated AudioSource. Every play call is skipped unless
 * GamePreferences.Instance.Sound is 1. Each frame, Update pauses the in-game sources while
 * GameController's status is outside INTRO..GAME and flags the ones it paused. It resumes exactly
 * those once play returns and sound is on. Two countdown timers throttle repeats of the bull Scary
 * and bunny YealMore sounds.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    /// <summary>
    /// Enum values index the clip arrays directly, so each enum's order must match its array in the
    /// inspector. For example, BunnySounds.Sniff is 4 and plays bunnyAudioClips[4]. An array
    /// shorter than its enum throws when a later value is played.
    /// </summary>
    public enum IntroSounds { IntroHole, IntroBunnyWalk };
    public enum SceneSounds { SceneOut, SceneIn };
    public enum BunnySounds { JumpIn, JumpOut, Blink, Wau, Sniff, Ahhh, Hm, Yeal, YealMore, Ole, Scary, Dead1, Dead2, Dead3, Dead4, Dead5 };
    public enum BullSounds { Show, Scary, BullsHit, HitBunny };
    public enum PowerupSounds { Carrot, Up, Down };
    public enum PeopleSounds { Applause, Yeah, Ooo, Ou, YealReborn };
    public enum MissionSounds { Show, Done };
    public enum RuleteSounds { Intro, Spin, Win };
    public enum MenuSounds { Button, CustomizeButton };
    public enum CustomizeBunnySounds { Wau, Ole, Jump };
    public enum BunnyRunSounds { Go, GoFaster };

    /// <summary>
    /// Awake sets this on whichever instance wakes, so a second controller in the scene replaces
    /// the first as the target of all static calls.
    /// </summary>
    public static SoundController Instance { get; set; }

    /// <summary>
    /// The rose, wrongDirection, wrongDirectionEnd, earthShake and healScene sources have no clip
    /// array. Their methods call Play on whatever clip is assigned to the source itself.
    /// </summary>
    public AudioSource introAudioSource, bunnyAudioSource, bullAudioSource, sceneAudioSource, peopleAudioSource, powerupAudioSource, missionAudioSource, ruleteAudioSource, menuAudioSource, customizeBunnyAudioSource, bunnyRunAudioSource, wrongDirectionAudioSource, earthShakeAudioSource, healSceneAudioSource, roseAudioSource, wrongDirectionEndAudioSource;
    public AudioClip[] introAudioClips, bunnyAudioClips, bullAudioClips, sceneAudioClips, peopleAudioClips, powerupAudioClips, missionAudioClips, ruleteAudioClips, menuAudioClips, customizeBunnyAudioClips, bunnyRunAudioClips;

    //Variables de pausa
    bool isIntroPaused, isBunnyPaused, isBullPaused, isScenePaused, isPeoplePaused, isPowerUpPaused, isBunnyRunPaused, isRosePaused, isEarthShakePaused, isWrongDirectionPaused, isWrongDirectionEndPaused;

    //Timer de control de reproducción del sonido de Scary del Toro (Cuando cae encima de una casilla del player):
    private float timerBullScaryCanPlay;

    //Timer de control de reproducción del sonido de Yealmore del Player (Cuando cae encima de una zanahoria):
    private float timerBunnyYealMore;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Looping here lets PlayBunnyRunSound start a clip once and keep it running until it is
        // paused.
        bunnyRunAudioSource.loop = true;
        // Init clears every pause flag and both throttle timers, and it is public so it can be
        // called again to reset this state.
        Init();
    }

    //Inicializamos los sonidos
    public void Init()
    {
        isIntroPaused = false;
        isBunnyPaused = false;
        isBullPaused = false;
        isScenePaused = false;
        isPeoplePaused = false;
        isPowerUpPaused = false;
        isBunnyRunPaused = false;
        isRosePaused = false;
        isEarthShakePaused = false;
        isWrongDirectionPaused = false;
        isWrongDirectionEndPaused = false;
        // Zeroed timers mean the next Scary or YealMore request plays at once.
        timerBullScaryCanPlay = 0;
        timerBunnyYealMore = 0;
    }

    //Update function:
    void Update()
    {
        //Control de sonidos en reproducción a la hora de pausar el juego pulsando "Back" del móvil o "Escape" (PC):
        if (GameController.Instance.GameStatus < GameStatus.INTRO || GameController.Instance.GameStatus > GameStatus.GAME)
        {
            // A status outside INTRO..GAME counts as paused, and that test relies on the declared
            // order of GameStatus. Each in-game source that is playing is paused and flagged, so
            // only sounds interrupted here are resumed later. The menu, mission, rulete, customize
            // and heal-scene sources are never touched here.
            if (sceneAudioSource.isPlaying)
            {
                sceneAudioSource.Pause();
                isScenePaused = true;
            }

            if (introAudioSource.isPlaying)
            {
                introAudioSource.Pause();
                isIntroPaused = true;
            }

            if (bunnyAudioSource.isPlaying)
            {
                bunnyAudioSource.Pause();
                isBunnyPaused = true;
            }

            if (bunnyRunAudioSource.isPlaying)
            {
                bunnyRunAudioSource.Pause();
                isBunnyRunPaused = true;
            }

            if (bullAudioSource.isPlaying)
            {
                bullAudioSource.Pause();
                isBullPaused = true;
            }

            if (powerupAudioSource.isPlaying)
            {
                powerupAudioSource.Pause();
                isPowerUpPaused = true;
            }

            // During REWARD the crowd and rose sources keep playing while the rest are paused.
            if (GameController.Instance.GameStatus != GameStatus.REWARD)
            {
                if (peopleAudioSource.isPlaying)
                {
                    peopleAudioSource.Pause();
                    isPeoplePaused = true;
                }

                if (roseAudioSource.isPlaying)
                {
                    roseAudioSource.Pause();
                    isRosePaused = true;
                }
            }

            if (earthShakeAudioSource.isPlaying)
            {
                earthShakeAudioSource.Pause();
                isEarthShakePaused = true;
            }

            if (wrongDirectionAudioSource.isPlaying)
            {
                wrongDirectionAudioSource.Pause();
                isWrongDirectionPaused = true;
            }

            if (wrongDirectionEndAudioSource.isPlaying)
            {
                wrongDirectionEndAudioSource.Pause();
                isWrongDirectionEndPaused = true;
            }
        }
        else
        {
            // Resuming and the timer countdowns both happen only with sound on. With sound off the
            // flags stay set, so the interrupted sounds resume once sound is back on and the
            // status is in range. The throttle timers stay frozen meanwhile.
            if (GamePreferences.Instance.Sound == 1)
            {
                if (isIntroPaused)
                {
                    introAudioSource.UnPause();
                    isIntroPaused = false;
                }

                if (isBunnyPaused)
                {
                    bunnyAudioSource.UnPause();
                    isBunnyPaused = false;
                }

                if (isBullPaused)
                {
                    bullAudioSource.UnPause();
                    isBullPaused = false;
                }

                if (isScenePaused)
                {
                    sceneAudioSource.UnPause();
                    isScenePaused = false;
                }

                if (isPeoplePaused)
                {
                    peopleAudioSource.UnPause();
                    isPeoplePaused = false;
                }

                if (isPowerUpPaused)
                {
                    powerupAudioSource.UnPause();
                    isPowerUpPaused = false;
                }

                if (isBunnyRunPaused)
                {
                    bunnyRunAudioSource.UnPause();
                    isBunnyRunPaused = false;
                }

                if (isRosePaused)
                {
                    roseAudioSource.UnPause();
                    isRosePaused = false;
                }

                if (isEarthShakePaused)
                {
                    earthShakeAudioSource.UnPause();
                    isEarthShakePaused = false;
                }

                if (isWrongDirectionPaused)
                {
                    wrongDirectionAudioSource.UnPause();
                    isWrongDirectionPaused = false;
                }

                if (isWrongDirectionEndPaused)
                {
                    wrongDirectionEndAudioSource.UnPause();
                    isWrongDirectionEndPaused = false;
                }

                //Control de tiempo de reproducción del sonido de Scary del Toro:
                if (timerBullScaryCanPlay > 0)
                {
                    // This counts down in frame time only while gameplay runs with sound on, so a
                    // pause lengthens the throttle window. The value can dip just below zero on
                    // the last frame, and the else branch clamps it to 0 on the next frame.
                    timerBullScaryCanPlay -= Time.deltaTime;
                }
                else
                {
                    timerBullScaryCanPlay = 0;
                }

                //Control de tiempo de reproducción del sonido de Yealmore del Conejo:
                if (timerBunnyYealMore > 0)
                {
                    // This is the same countdown as above, for the YealMore window.
                    timerBunnyYealMore -= Time.deltaTime;
                }
                else
                {
                    timerBunnyYealMore = 0;
                }
            }
        }
    }

    //Function to play SceneSounds:
    public void PlaySceneSound(SceneSounds sound)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            // PlayOneShot lets several scene clips overlap on the same source at volume 1.
            sceneAudioSource.PlayOneShot(sceneAudioClips[(int)sound], 1f);
        }
    }

    //Function to play IntroSounds:
    public void PlayIntroSound(IntroSounds sound)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            introAudioSource.PlayOneShot(introAudioClips[(int)sound], 1f);
        }
    }

    //Function to stop IntroSounds:
    public void StopIntroSound()
    {
        // Stop runs whatever the sound setting is.
        introAudioSource.Stop();
    }

    //Function to play BunnySounds:
    public void PlayBunnySound(BunnySounds sound)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            // YealMore is throttled: once it plays, further requests are dropped for 2.5 s of
            // running gameplay. For example, a call at 0 s plays, one at 1 s finds about 1.5 left
            // and is ignored, and one at 2.6 s plays again.
            if (sound == BunnySounds.YealMore)
            {
                if (timerBunnyYealMore <= 0)
                {
                    bunnyAudioSource.PlayOneShot(bunnyAudioClips[(int)sound], 1f);
                    timerBunnyYealMore = 2.5f;
                }
            }
            else
            {
                // Every other bunny sound plays on each call and may overlap.
                bunnyAudioSource.PlayOneShot(bunnyAudioClips[(int)sound], 1f);
            }
        }
    }

    //Function to stop BunnySounds:
    public void StopBunnySound()
    {
        bunnyAudioSource.Stop();
        // Resetting the timer lets the next YealMore play right after a stop.
        timerBunnyYealMore = 0;
    }

    //Function to play BunnyRunSounds:
    public void PlayBunnyRunSound(BunnyRunSounds sound, bool play)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            if (play)
            {
                // Play restarts from the beginning, so a repeated call with play true restarts the
                // loop. Switching between Go and GoFaster swaps the looping clip.
                bunnyRunAudioSource.clip = bunnyRunAudioClips[(int)sound];
                bunnyRunAudioSource.Play();
            }
            else
            {
                // This pauses rather than stops; the next play call reassigns the clip and starts
                // over anyway.
                bunnyRunAudioSource.Pause();
            }
        }
        else
        {
            // With sound off the run loop is paused even when play is true.
            bunnyRunAudioSource.Pause();
        }
    }

    //Function to play BullSounds:
    public void PlayBullSound(BullSounds sound)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            // Scary is throttled to once per 1.6 s of running gameplay, counted down in Update.
            // Other bull sounds play on every call.
            if (sound == BullSounds.Scary)
            {
                if (timerBullScaryCanPlay <= 0)
                {
                    bullAudioSource.PlayOneShot(bullAudioClips[(int)sound], 1f);
                    timerBullScaryCanPlay = 1.6f;
                }
            }
            else
            {
                bullAudioSource.PlayOneShot(bullAudioClips[(int)sound], 1f);
            }
        }
    }

    //Function to stop BullSounds:
    public void StopBullSound()
    {
        bullAudioSource.Stop();
        // Clearing the timer lets the next Scary play immediately after a stop.
        timerBullScaryCanPlay = 0;
    }

    //Function to play PowerupSounds:
    public void PlayPowerupSound(PowerupSounds sound)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            powerupAudioSource.PlayOneShot(powerupAudioClips[(int)sound], 1f);
        }
    }

    //Function to play PeopleSounds:
    public void PlayPeopleSound(PeopleSounds sound)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            peopleAudioSource.PlayOneShot(peopleAudioClips[(int)sound], 1f);
        }
    }

    //Function to stop PeopleSounds:
    public void StopPeopleSound()
    {
        peopleAudioSource.Stop();
    }

    //Function to play MissionSounds:
    public void PlayMissionSound(MissionSounds sound)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            missionAudioSource.PlayOneShot(missionAudioClips[(int)sound], 1f);
        }
    }

    //Function to play RuleteSounds:
    public void PlayRuleteSound(RuleteSounds sound)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            ruleteAudioSource.PlayOneShot(ruleteAudioClips[(int)sound], 1f);
        }
    }

    //Function to stop RuleteSounds:
    public void StopRuleteSound()
    {
        ruleteAudioSource.Stop();
    }

    //Function to play Rose sound:
    public void PlayRoseSound()
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            // This plays the clip assigned on the rose source, and Play restarts it if it is
            // already playing.
            roseAudioSource.Play();
        }
    }

    //Function to play WrongDirectionEnd sound:
    public void PlayWrongDirectionEndSound()
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            // This plays the source's own clip once and is not tied to PlayWrongDirectionSound's
            // source.
            wrongDirectionEndAudioSource.Play();
        }
    }

    //Function to play MenuSounds:
    public void PlayMenuSound(MenuSounds sound)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            menuAudioSource.PlayOneShot(menuAudioClips[(int)sound], 1f);
        }
    }

    //Function to play CustomizeBunnySounds:
    public void PlayCustomizeBunnySound(CustomizeBunnySounds sound)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            customizeBunnyAudioSource.PlayOneShot(customizeBunnyAudioClips[(int)sound], 1f);
        }
    }

    //Function to play WrongDirection sound:
    public void PlayWrongDirectionSound(bool play)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            // With play true the source's own clip starts or restarts. With play false, or with
            // sound off, it is paused.
            if (play)
            {
                wrongDirectionAudioSource.Play();
            }
            else
            {
                wrongDirectionAudioSource.Pause();
            }
        }
        else
        {
            wrongDirectionAudioSource.Pause();
        }
    }

    //Function to play EarthShake sound:
    public void PlayEarthShakeSound(bool play)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            if (play)
            {
                // This uses the same play or pause pattern, on the earth-shake source.
                earthShakeAudioSource.Play();
            }
            else
            {
                earthShakeAudioSource.Pause();
            }
        }
        else
        {
            earthShakeAudioSource.Pause();
        }
    }

    //Function to play HealScene sound:
    public void PlayHealSceneSound(bool play)
    {
        if (GamePreferences.Instance.Sound == 1)
        {
            if (play)
            {
                // Update's pause handling skips the heal-scene source, so only these calls pause
                // it.
                healSceneAudioSource.Play();
            }
            else
            {
                healSceneAudioSource.Pause();
            }
        }
        else
        {
            healSceneAudioSource.Pause();
        }
    }
}
