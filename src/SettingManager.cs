/*
 * Keeps the music, sound-effect, volume and notification settings and binds them to the settings
 * screen's buttons and slider. Awake seeds the fields from PlayerPrefs, and half a second after
 * each enable ChangeSetting replaces the sound fields with the values stored on
 * DataManager.activeUser. Update runs every frame and, depending on GameManager.gameState, looks
 * up UI objects tagged SettingUI and wires their click listeners while each reference is still
 * null. A click writes the new value to the field, to DataManager.activeUser where it has one, and
 * to PlayerPrefs. ResetSetting clears the music and sound-effect references so that the next
 * lookup wires those rows again.
 */
using System.Linq;
using Assets.SimpleAndroidNotifications;
using DigitalRuby.SoundManagerNamespace;
using UnityEngine;
using UnityEngine.UI;

public class SettingManager : MonoBehaviour
{
    public bool PlayMusic;
    public bool PlaySfx;
    public bool NotificationOn;
    /// <summary>
    /// Applied to the slider and to both SoundManager.MusicVolume and SoundManager.SoundVolume when
    /// the slider is first found.
    /// </summary>
    public float volume;
    public Button musicToggleButton;
    /// <summary>
    /// Each toggle row has two buttons: its Background child turns the setting on and its Check
    /// Image child turns it off. A null reference is the signal to search for the row and wire it.
    /// </summary>
    private Button musicChecklistButton;
    private Button sfxToggleButton;
    private Button sfxChecklistButton;
    private Button _notifToggleButton;
    private Button _notifChecklistButton;
    private Slider volumeSlider;

    private void Awake()
    {
        #region Sound PlayerPrefs

        // PlayerPrefs.GetInt and GetFloat return 0 for a missing key, so on a first run both sound
        // flags come out false and volume 0 until ChangeSetting overwrites them.
        int? prefPlaySfx = PlayerPrefs.GetInt("PlaySfx");
        int? prefPlayMusic = PlayerPrefs.GetInt("PlayMusic");
        float? prefVolume = PlayerPrefs.GetFloat("Volume");

        if (prefPlaySfx != null)
        {
            if (prefPlaySfx == 0)
            {
                PlaySfx = false;
            }
            else
            {
                PlaySfx = true;
            }
        }

        if (prefPlayMusic != null)
        {
            if (prefPlayMusic == 0)
            {
                PlayMusic = false;
            }
            else
            {
                PlayMusic = true;
            }
        }

        if (prefVolume != null)
        {
            volume = prefVolume.Value;
        }

        #endregion

        #region Notification PlayerPref

        // The default of 1 makes notifications count as on until the player turns them off; any
        // stored value other than 1 means off.
        var prefNotif = PlayerPrefs.GetInt("Notif", 1);
        if (prefNotif == 1)
        {
            NotificationOn = true;
        }
        else
        {
            NotificationOn = false;
        }

        #endregion

    }

    private void OnEnable()
    {
        // Runs half a second after enabling, after Awake has read PlayerPrefs, so the active
        // user's stored sound values replace the PlayerPrefs ones.
        LeanTween.delayedCall(.5f, () =>
        {
            ChangeSetting();
        });
    }

    /// <summary>
    /// Copies only the music, sfx and volume values from the active user; the notification state is
    /// left alone. DataManager.activeUser must be set by the time this runs.
    /// </summary>
    public void ChangeSetting()
    {
        PlayMusic = DataManager.activeUser.playBGM;
        PlaySfx = DataManager.activeUser.playSfx;
        volume = DataManager.activeUser.soundVolume;
    }

    /// <summary>
    /// Called every frame on the title and home screens. Each of the four blocks does work only
    /// while its reference is null and some SettingUI-tagged object exists, so listeners are
    /// attached once per found set of controls, not every frame.
    /// </summary>
    private void InitSetting()
    {
        #region Song

        if (musicToggleButton == null)
        {
            if (GameObject.FindGameObjectsWithTag("SettingUI").Any())
            {
                // Once any SettingUI object exists, one named Music Toggle with Background and
                // Check Image children must exist too.
                var settingMusicButton = GameObject.FindGameObjectsWithTag("SettingUI").Select(x => x).Where(x => x.name == "Music Toggle").FirstOrDefault();

                musicToggleButton = settingMusicButton.transform.Find("Background").GetComponent<Button>();
                musicChecklistButton = settingMusicButton.transform.Find("Check Image").GetComponent<Button>();


                // Turning music on plays the click sound only when sound effects are enabled, then
                // records the choice in the field, the user data and PlayerPrefs.
                musicToggleButton.onClick.AddListener(() =>
                {
                    if (PlaySfx)
                    {
                        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
                    }

                    PlayMusic = true;
                    DataManager.activeUser.playBGM = true;
                    PlayerPrefs.SetInt("PlayMusic", 1);
                });

                musicChecklistButton.onClick.AddListener(() =>
                {
                    if (PlaySfx)
                    {
                        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
                    }

                    PlayMusic = false;
                    DataManager.activeUser.playBGM = false;
                    PlayerPrefs.SetInt("PlayMusic", 0);
                });



                // The look is set once, at wiring: when on, the check mark shows and the
                // Background is made non-interactable so only the Check Image can be clicked; when
                // off, the reverse.
                if (PlayMusic)
                {
                    musicChecklistButton.gameObject.SetActive(true);
                    musicToggleButton.interactable = false;
                }
                else
                {
                    musicChecklistButton.gameObject.SetActive(false);
                    musicToggleButton.interactable = true;
                }
            }

        }
        #endregion

        #region Notification
        if (_notifToggleButton == null)
        {
            // Unlike the other blocks, this one waits for an object named Notif Setting, so a
            // screen without a notification row skips it and tries again next frame.
            if (GameObject.FindGameObjectsWithTag("SettingUI").Any(x => x.name == "Notif Setting"))
            {
                var settingNotifToggleButton = GameObject.FindGameObjectsWithTag("SettingUI").Select(x => x).Where(x => x.name == "Notif Toggle").FirstOrDefault();

                _notifToggleButton = settingNotifToggleButton.transform.Find("Background").GetComponent<Button>();
                _notifChecklistButton = settingNotifToggleButton.transform.Find("Check Image").GetComponent<Button>();


                // Notification state lives only in the field and PlayerPrefs, and each click
                // writes it to disk at once with PlayerPrefs.Save.
                _notifToggleButton.onClick.AddListener(() =>
                {
                    if (PlaySfx)
                    {
                        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
                    }

                    NotificationOn = true;
                    PlayerPrefs.SetInt("Notif", 1);
                    PlayerPrefs.Save();
                });

                _notifChecklistButton.onClick.AddListener(() =>
                {
                    if (PlaySfx)
                    {
                        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
                    }

                    NotificationOn = false;
                    PlayerPrefs.SetInt("Notif", 0);
                    // Turning notifications off also cancels every notification already scheduled
                    // through NotificationManager.
                    NotificationManager.CancelAll();
                    PlayerPrefs.Save();
                });


                if (NotificationOn)
                {
                    _notifChecklistButton.gameObject.SetActive(true);
                    _notifToggleButton.interactable = false;
                }
                else
                {
                    _notifChecklistButton.gameObject.SetActive(false);
                    _notifToggleButton.interactable = true;
                }
            }
        }
        #endregion

        #region Volume
        if (volumeSlider == null)
        {
            if (GameObject.FindGameObjectsWithTag("SettingUI").Any())
            {
                // The parent-name check narrows the match to the Slider under Volume Setting; such
                // an object must exist whenever any SettingUI object does.
                volumeSlider = GameObject.FindGameObjectsWithTag("SettingUI").Select(x => x).Where(x => x.name == "Slider" && x.transform.parent.name == "Volume Setting").FirstOrDefault()
                    .GetComponent<Slider>();
                // Pushes the stored volume to the slider and to both the music and effect volumes,
                // so all three start at the same value.
                volumeSlider.value = volume;
                SoundManager.MusicVolume = volume;
                SoundManager.SoundVolume = volume;
            }
        }

        #endregion

        #region SFX

        if (sfxToggleButton == null)
        {
            if (GameObject.FindGameObjectsWithTag("SettingUI").Any())
            {
                var settingSfxButton = GameObject.FindGameObjectsWithTag("SettingUI").Select(x => x).Where(x => x.name == "Sfx Toggle").FirstOrDefault();

                sfxToggleButton = settingSfxButton.transform.Find("Background").GetComponent<Button>();
                sfxChecklistButton = settingSfxButton.transform.Find("Check Image").GetComponent<Button>();


                // PlaySfx is set true before the sound check, so turning effects on always plays
                // the click. The off listener has no sound call, so turning them off is silent.
                sfxToggleButton.onClick.AddListener(() =>
                {
                    PlaySfx = true;
                    DataManager.activeUser.playSfx = true;
                    PlayerPrefs.SetInt("PlaySfx", 1);
                    if (PlaySfx)
                    {
                        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
                    }
                });

                sfxChecklistButton.onClick.AddListener(() =>
                {
                    PlaySfx = false;
                    DataManager.activeUser.playSfx = false;
                    PlayerPrefs.SetInt("PlaySfx", 0);
                });




                if (PlaySfx)
                {
                    sfxChecklistButton.gameObject.SetActive(true);
                    sfxToggleButton.interactable = false;
                }
                else
                {
                    sfxChecklistButton.gameObject.SetActive(false);
                    sfxToggleButton.interactable = true;
                }
            }
        }

        #endregion



    }

    /// <summary>
    /// Polls each frame so settings UI that appears later is still found. TITLE and HOME use
    /// InitSetting, GAMEPLAY repeats the song, volume and sfx wiring without the notification
    /// block, and SHOP and END do nothing.
    /// </summary>
    private void Update()
    {
        switch (GameManager.gameState)
        {
            case GameManager.GameState.TITLE:
                InitSetting();
                break;
            case GameManager.GameState.HOME:
                InitSetting();
                break;
            case GameManager.GameState.GAMEPLAY:

                #region Song

                // Same music-row wiring as in InitSetting, attached once while musicToggleButton
                // is null.
                if (musicToggleButton == null)
                {
                    if (GameObject.FindGameObjectsWithTag("SettingUI").Any())
                    {
                        var settingMusicButton = GameObject.FindGameObjectsWithTag("SettingUI").Select(x => x).Where(x => x.name == "Music Toggle").FirstOrDefault();

                        musicToggleButton = settingMusicButton.transform.Find("Background").GetComponent<Button>();
                        musicChecklistButton = settingMusicButton.transform.Find("Check Image").GetComponent<Button>();

                        musicToggleButton.onClick.AddListener(() =>
                        {
                            if (PlaySfx)
                            {
                                TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
                            }
                            PlayMusic = true;
                            DataManager.activeUser.playBGM = true;
                            PlayerPrefs.SetInt("PlayMusic", 1);
                        });

                        musicChecklistButton.onClick.AddListener(() =>
                        {
                            if (PlaySfx)
                            {
                                TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
                            }
                            PlayMusic = false;
                            DataManager.activeUser.playBGM = false;
                            PlayerPrefs.SetInt("PlayMusic", 0);
                        });



                        if (PlayMusic)
                        {
                            musicChecklistButton.gameObject.SetActive(true);
                            musicToggleButton.interactable = false;
                        }
                        else
                        {
                            musicChecklistButton.gameObject.SetActive(false);
                            musicToggleButton.interactable = true;
                        }
                    }
                }
                #endregion

                #region Volume
                if (volumeSlider == null)
                {
                    if(GameObject.FindGameObjectsWithTag("SettingUI").Any())
                    {
                        volumeSlider = GameObject.FindGameObjectsWithTag("SettingUI").Select(x => x).Where(x => x.name == "Slider" && x.transform.parent.name == "Volume Setting").FirstOrDefault()
                            .GetComponent<Slider>();
                        volumeSlider.value = volume;
                        // Unlike InitSetting, this branch also writes the volume to PlayerPrefs
                        // under Volume, the key Awake reads.
                        PlayerPrefs.SetFloat("Volume", volume);
                        SoundManager.MusicVolume = volume;
                        SoundManager.SoundVolume = volume;
                    }
                }

                #endregion

                #region SFX

                // Same sfx-row wiring as in InitSetting, including the click sound that plays only
                // when effects are switched on.
                if (sfxToggleButton == null)
                {
                    if(GameObject.FindGameObjectsWithTag("SettingUI").Any())
                    {
                        var settingSfxButton = GameObject.FindGameObjectsWithTag("SettingUI").Select(x => x).Where(x => x.name == "Sfx Toggle").FirstOrDefault();

                        sfxToggleButton = settingSfxButton.transform.Find("Background").GetComponent<Button>();
                        sfxChecklistButton = settingSfxButton.transform.Find("Check Image").GetComponent<Button>();


                        sfxToggleButton.onClick.AddListener(() =>
                        {
                            PlaySfx = true;
                            DataManager.activeUser.playSfx = true;
                            PlayerPrefs.SetInt("PlaySfx", 1);
                            if (PlaySfx)
                            {
                                TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
                            }
                        });

                        sfxChecklistButton.onClick.AddListener(() =>
                        {
                            PlaySfx = false;
                            DataManager.activeUser.playSfx = false;
                            PlayerPrefs.SetInt("PlaySfx", 0);
                        });




                        if (PlaySfx)
                        {
                            sfxChecklistButton.gameObject.SetActive(true);
                            sfxToggleButton.interactable = false;
                        }
                        else
                        {
                            sfxChecklistButton.gameObject.SetActive(false);
                            sfxToggleButton.interactable = true;
                        }
                    }


                }

                #endregion

                break;
            case GameManager.GameState.SHOP:
                break;
            case GameManager.GameState.END:
                break;
        }



    }

    /// <summary>
    /// Sets only the field. Neither DataManager.activeUser nor PlayerPrefs changes, and the next
    /// ChangeSetting overwrites it.
    /// </summary>
    public void SetPlayMusic(bool play)
    {
        PlayMusic = play;
    }

    public void SetPlaySfx(bool play)
    {
        PlaySfx = play;
    }

    /// <summary>
    /// Clears the music and sfx button references so the next Update searches for and wires those
    /// rows again; the notification buttons and the volume slider keep their references.
    /// </summary>
    public void ResetSetting()
    {
        musicToggleButton = null;
        musicChecklistButton = null;
        sfxToggleButton = null;
        sfxChecklistButton = null;
    }

}
