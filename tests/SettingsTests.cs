/*
 * Checks the home and pause setting toggles, the volume slider, TheSoundManager's music, effects
 * and voices, and the USecurity encoders shown by the Example component. A toggle writes three
 * places together, the SettingManager flag, the active user and PlayerPrefs, so the asserts check
 * all three. At start the prefs rule until the user's saved settings are copied over after a short
 * delay. Customer voices are checked by waiting in a stage for a chosen customer and tapping its
 * icon.
 */
using System.Linq;
using Assets.USecurity;
using DigitalRuby.SoundManagerNamespace;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 3: the setting screens, the sound manager and the USecurity helpers.</summary>
public class SettingsTests
{
    /// <summary>
    /// The SettingManager held by GameManager, whose flags are compared with the user and the
    /// prefs.
    /// </summary>
    static SettingManager Setting => GameManager.Instance.setting;

    /// <summary>Waits for the round's first customer, then taps its icon; the chosen customer's voice.</summary>
    static AudioSource TapCustomer()
    {
        // Steps at most 300 frames waiting for a customer, so the test fails instead of hanging if
        // none is chosen.
        for (int i = 0; i < 300 && GameController.Instance.choosenCustomer == null; i++) Host.Step();
        Host.Wait(1f);
        Host.Click("Customer Icon");
        return GameController.Instance.choosenCustomer.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Finds a part such as Check Image under the active toggle; its activeSelf shows whether the
    /// toggle reads on.
    /// </summary>
    static GameObject Part(string toggle, string part) => Host.FindActive(toggle).transform.Find(part).gameObject;

    [Fact]
    public void HomeSettingTogglesSetTheFlagsTheUserAndThePrefs()
    {
        Game.StartOnHome();
        string save = Application.persistentDataPath;
        var user = DataManager.activeUser;
        var bgm = TheSoundManager.Instance.BGM;
        Assert.True(bgm.isPlaying);
        Host.Click("Setting Button");
        Host.Step();
        Assert.True(Part("Music Toggle", "Check Image").activeSelf);
        // Clicking a toggle's Check Image turns its setting off, and clicking its Background turns
        // it on again.
        Host.Click("Music Toggle/Check Image");
        Host.Click("Sfx Toggle/Check Image");
        Host.Click("Notif Toggle/Check Image");
        Host.Step();
        Assert.False(Setting.PlayMusic || Setting.PlaySfx || Setting.NotificationOn || user.playBGM || user.playSfx || bgm.isPlaying);
        // The default of 1 means each 0 must have been stored by the toggles.
        Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("PlayMusic", 1), PlayerPrefs.GetInt("PlaySfx", 1), PlayerPrefs.GetInt("Notif", 1)));
        Host.Click("Music Toggle/Background");
        Host.Step();
        Assert.True(Setting.PlayMusic && user.playBGM && PlayerPrefs.GetInt("PlayMusic") == 1 && bgm.isPlaying);
        Host.Quit();

        // After a restart music is on and sfx and notifications are off, so the choices survived.
        Game.Start(save);
        Assert.True(DataManager.activeUser.playBGM && Setting.PlayMusic);
        Assert.False(DataManager.activeUser.playSfx || Setting.PlaySfx || Setting.NotificationOn);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PausePanelSettingsRuleTheVolumeAndTheCustomersVoice()
    {
        // The user's 0.5 volume must reach the pause slider, both SoundManager volumes and the
        // Volume pref.
        Game.StartOnHome(u => u.soundVolume = 0.5f);
        Play.EnterStage(0);
        Host.Click("Pause Button");
        Host.Step();
        Assert.Equal(0.5f, Host.FindActive("Slider").GetComponent<Slider>().value);
        Assert.Equal((0.5f, 0.5f, 0.5f), (SoundManager.MusicVolume, SoundManager.SoundVolume, PlayerPrefs.GetFloat("Volume")));
        Host.Click("Sfx Toggle/Check Image");
        Assert.False(Setting.PlaySfx || DataManager.activeUser.playSfx);
        Assert.Equal(0, PlayerPrefs.GetInt("PlaySfx", 1));
        Host.Click("Resume Button");
        // With sfx off, tapping a customer must not play its voice.
        Assert.False(TapCustomer().isPlaying);

        Host.Click("Pause Button");
        Host.Step();
        Host.Click("Sfx Toggle/Background");
        Host.Click("Resume Button");
        var audio = TapCustomer();
        Assert.True(audio.isPlaying);
        // The voice is one of the customer's first two clips and plays at the user's volume, as
        // does the music.
        Assert.Contains(audio.clip, GameController.Instance.choosenCustomer.customerVoices.Take(2));
        Assert.Equal(0.5f, audio.volume);
        Assert.Equal(0.5f, TheSoundManager.Instance.BGM.volume);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SavedPrefsHoldUntilTheUsersSettingsAreCopiedHalfASecondAfterStart()
    {
        string save = Game.NewSave();
        // The user saves music off and volume 0.25 while the prefs hold the opposite, music on and
        // 0.75.
        Game.Start(save, prepare: u => (u.playBGM, u.soundVolume) = (false, 0.25f));
        PlayerPrefs.SetInt("PlayMusic", 1);
        PlayerPrefs.SetFloat("Volume", 0.75f);
        Host.Quit();

        // Reset, Register and Start rerun scene 0 by hand so the state can be checked one frame
        // after start.
        Host.Reset(save);
        Scenes.Register();
        Host.Start();
        Host.Step();
        // One frame in the prefs still rule; after 0.6 seconds the user's values have replaced
        // them, the music stops and the volume is 0.25.
        Assert.True(Setting.PlayMusic);
        Assert.Equal(0.75f, Setting.volume);
        Host.Wait(0.6f);
        Assert.False(Setting.PlayMusic || TheSoundManager.Instance.BGM.isPlaying);
        Assert.Equal(0.25f, Setting.volume);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ResetSettingRebindsOnlyTheMusicAndSfxToggles()
    {
        Game.StartOnHome();
        Host.Click("Setting Button");
        Host.Step();
        // The flags change on the manager without touching the toggles; ResetSetting must then
        // redraw the music toggle as off while the notification toggle keeps its on look.
        Setting.SetPlayMusic(false);
        Setting.NotificationOn = false;
        Setting.ResetSetting();
        Host.Step();
        Assert.False(Part("Music Toggle", "Check Image").activeSelf);
        Assert.True(Part("Notif Toggle", "Check Image").activeSelf);
        // The redrawn music toggle still turns music on and updates the user.
        Host.Click("Music Toggle/Background");
        Assert.True(Setting.PlayMusic && DataManager.activeUser.playBGM);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EffectsAndVoicesPlayOnlyWhileSfxIsOn()
    {
        Game.StartOnHome();
        var sound = TheSoundManager.Instance;
        Host.Click("Setting Button");
        // Opening the settings plays something on the sfx source.
        Assert.True(sound.sfx.isPlaying);
        sound.PlayVoice("Voice - Character");
        Assert.True(sound.VoiceAudioSource.isPlaying);
        Assert.Equal("Voice - Character", sound.VoiceAudioSource.clip.name);
        sound.StopAllVoice();
        Assert.False(sound.VoiceAudioSource.isPlaying);
        // The wait lets the opening effect end, so the final check only sees what plays once sfx
        // is off.
        Host.Wait(1f);
        Host.Click("Sfx Toggle/Check Image");
        Host.Click("Close Setting Button");
        sound.PlayVoice("BGM - Win");
        Assert.False(sound.sfx.isPlaying || sound.VoiceAudioSource.isPlaying);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StoppedMusicStaysOffUntilTheNextScene()
    {
        Game.StartOnHome();
        var bgm = TheSoundManager.Instance.BGM;
        // Music stopped here stays silent half a second later and only starts again when a stage
        // is entered.
        TheSoundManager.Instance.StopAllMusic();
        Host.Wait(0.5f);
        Assert.False(bgm.isPlaying);
        Play.EnterStage(0);
        Assert.True(bgm.isPlaying);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void USecurityHelpersRoundTripAndTheExampleShowsThem()
    {
        Host.Reset(Game.NewSave());
        var go = new GameObject("USecurity Example");
        var example = go.AddComponent<Example>();
        example.Text = go.AddComponent<Text>();
        Host.Step();
        // Each Example line is a label, a colon and space, then a value; cutting the prefix leaves
        // the values, whose third to sixth entries are decoded by Base64, B64R, B64X and AES.
        var shown = example.Text.text.Split('\n').Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
        // The first five values are fixed; the AES value is only checked by decrypting it.
        Assert.Equal(new[] { "Hello, world!", "6CD3556DEB0DA54BCA060B4C39479839", "SGVsbG8sIHdvcmxkIQ==", "GSsVGbs8HIvdmckxQI==", "OAQfHxhDUhMfEx8XVg==" }, shown.Take(5));
        Assert.Equal("Hello, world!", Base64.Decode(shown[2]));
        Assert.Equal("Hello, world!", B64R.Decode(shown[3]));
        Assert.Equal("Hello, world!", B64X.Decrypt(shown[4], "password"));
        Assert.Equal("Hello, world!", AES.Decrypt(shown[5], "password", 1));
        // Two encryptions with the same text, key and count differ, yet each decrypts back, so AES
        // output varies per call.
        string twice = AES.Encrypt("Hello, world!", "password", 2);
        Assert.NotEqual(twice, AES.Encrypt("Hello, world!", "password", 2));
        Assert.Equal("Hello, world!", AES.Decrypt(twice, "password", 2));
        Assert.Empty(Host.Errors);
    }
}
