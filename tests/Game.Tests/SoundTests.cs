/*
 * Checks the sound players and the music and volume controls through the test engine host. The
 * constructor builds two players: one for sounds, with a looping ambient clip, a short arm clip
 * and a looping arm clip, and one for music, with a single looping track. The boolean passed to
 * AddSoundPlayer separates the two kinds, and the mute test shows that each mute toggle reaches
 * only its own kind. Playing finds the single child AudioSource that is playing a named clip, so
 * tests can read its volume, loop and mute flags. Tests that change the static music or sound
 * volume restore both to 1 in finally.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZenvoRix;
using Object = UnityEngine.Object;

public class SoundTests : EngineTest
{
    private readonly SoundPlayer sounds, music;

    public SoundTests()
    {
        Scenes.RegisterAll();
        // The clip lengths in seconds drive the timing checks: the arm clip lasts 0.5 s, so a 0.6
        // s run outlasts it.
        sounds = Scenes.AddSoundPlayer(new GameObject("Sounds"), false,
            Scenes.Sound(Sounds.ChocolateAmbient, 2f, loop: true), Scenes.Sound(Sounds.ArmMove, 0.5f), Scenes.Sound("ArmLoop", 1f, loop: true));
        music = Scenes.AddSoundPlayer(new GameObject("Music"), true, Scenes.Sound("shopbackground", 5f, loop: true));
    }

    /// <summary>
    /// SingleOrDefault returns null when no source matches and throws if two sources are playing
    /// the same clip.
    /// </summary>
    private static AudioSource Playing(SoundPlayer player, string name) =>
        player.GetComponentsInChildren<AudioSource>().SingleOrDefault(s => s.isPlaying && s.clip.name == name);

    [Fact]
    public void ANamedSoundPlays_IsFoundPlaying_AndStopsWithAFade()
    {
        var id = sounds.Play(Sounds.ChocolateAmbient);
        // The first play on a fresh player returns id 1.
        Assert.Equal(1, id);
        EngineHost.Run(3f);
        Assert.True(sounds.IsSoundPlaying("ChocolateAmbient"));
        var source = Playing(sounds, "ChocolateAmbient");
        Assert.True(source.loop);

        // A 1-second fade from volume 1 is near 0.5 at the halfway point, and the source has
        // stopped after 1.1 s.
        sounds.Stop("ChocolateAmbient", 1f);
        EngineHost.Run(0.5f);
        Assert.True(sounds.IsSoundPlaying("ChocolateAmbient"));
        Assert.InRange(source.volume, 0.4f, 0.6f);
        EngineHost.Run(0.6f);
        Assert.False(sounds.IsSoundPlaying("ChocolateAmbient"));
        Assert.False(source.isPlaying);

        sounds.Play(Sounds.ArmMove);
        // Only the second instance is stopped by its id, so the first keeps the clip reported as
        // playing until StopAll.
        sounds.Stop(sounds.Play(Sounds.ArmMove));
        Assert.True(sounds.IsSoundPlaying("ArmMove"));
        sounds.StopAll();
        Assert.False(sounds.IsSoundPlaying("ArmMove"));
    }

    [Fact]
    public void TheMuteTogglesSilenceSoundsOrMusicOnly()
    {
        sounds.Play(Sounds.ChocolateAmbient);
        music.Play("shopbackground");
        SoundPlayer.ToggleSoundsMute(true);
        Assert.True(Playing(sounds, "ChocolateAmbient").mute);
        Assert.False(Playing(music, "shopbackground").mute);
        // A sound started while sounds are muted starts muted as well.
        sounds.Play(Sounds.ArmMove);
        Assert.True(Playing(sounds, "ArmMove").mute);

        SoundPlayer.ToggleMusicMute(true);
        SoundPlayer.ToggleSoundsMute(false);
        Assert.True(Playing(music, "shopbackground").mute);
        Assert.False(Playing(sounds, "ChocolateAmbient").mute);
        // With music muted, the music volume reads 0, while the unmuted sound volume reads 1.
        Assert.Equal(0f, AudioVolumeControl.getMusicVolume());
        Assert.Equal(1f, AudioVolumeControl.getSoundVolume());
    }

    [Fact]
    public void FinishedOneShotsGoBackToThePool_AndUnknownNamesPlayNothing()
    {
        // The pool size is taken before the loop. Twenty plays that each finish must leave the
        // child source count unchanged, which shows that finished one-shots are reused rather than
        // added.
        var sources = sounds.GetComponentsInChildren<AudioSource>().Length;
        for (int i = 0; i < 20; i++)
        {
            sounds.Play(Sounds.ArmMove);
            EngineHost.Run(0.6f);
            Assert.False(sounds.IsSoundPlaying("ArmMove"));
        }
        Assert.Equal(sources, sounds.GetComponentsInChildren<AudioSource>().Length);

        // An unknown name returns -1 and logs a message that names the missing sound.
        Assert.Equal(-1, sounds.Play("NoSuchSound"));
        Assert.True(Logged("has no sound NoSuchSound"));
    }

    [Fact]
    public void VolumeIsClampedAndPitchSetPerSound()
    {
        var loop = sounds.Play("ArmLoop");
        // A request of 3 is clamped to 1, while an in-range 0.5 is kept as given.
        sounds.SetVolume(loop, 3f, false);
        Assert.Equal(1f, Playing(sounds, "ArmLoop").volume);
        sounds.SetVolume(loop, 0.5f, false);
        Assert.Equal(0.5f, Playing(sounds, "ArmLoop").volume);

        var move = sounds.Play(Sounds.ArmMove);
        // At pitch 2 the 0.5 s clip plays in about 0.25 s, so it has finished by the end of a 0.3
        // s run.
        sounds.SetPitch(move, 2f);
        EngineHost.Run(0.3f);
        Assert.False(sounds.IsSoundPlaying("ArmMove"));
    }

    [Fact]
    public void MusicSwitchesPerScene_FadingInAndOut_AndFollowsTheMusicVolume()
    {
        try
        {
            MusicManager.StartMusicFor("factoryselect");
            var first = Object.FindObjectOfType<AudioVolumeControl>();
            var source = first.GetComponent<AudioSource>();
            Assert.True(source.isPlaying);
            // The music object sits in the DontDestroyOnLoad scene, so it survives scene changes.
            Assert.Equal("DontDestroyOnLoad", first.gameObject.scene.name);
            EngineHost.Run(0.5f);
            // The track fades in over about a second: halfway through, its volume lies between 0.3
            // and 0.7, and after 1.1 s it has reached the full 1.
            Assert.InRange(source.volume, 0.3f, 0.7f);
            EngineHost.Run(0.6f);
            Assert.Equal(1f, source.volume);

            AudioVolumeControl.SetMusicVolume(0.5f);
            AudioVolumeControl.SetSoundVolume(0.2f);
            // The music source follows only the music volume: 1 × 0.5 = 0.5, and the 0.2 sound
            // volume has no effect on it.
            Assert.Equal(0.5f, source.volume);

            // Asking again for the same scene's music does not create a second control.
            MusicManager.StartMusicFor("factoryselect");
            Assert.Single(Object.FindObjectsOfType<AudioVolumeControl>());

            // Switching to another scene's music fades the old track out over about a second,
            // after which its object is destroyed.
            MusicManager.StartMusicFor("chocolate");
            EngineHost.Run(0.5f);
            Assert.InRange(source.volume, 0.1f, 0.4f);
            EngineHost.Run(0.6f);
            Assert.True(first == null);
        }
        finally
        {
            AudioVolumeControl.SetMusicVolume(1f);
            AudioVolumeControl.SetSoundVolume(1f);
        }
    }

    [Fact]
    public void ASoundVolumeControlFollowsTheSoundVolumeAndFades()
    {
        var go = new GameObject("Effect");
        var source = go.AddComponent<AudioSource>();
        var control = go.AddComponent<AudioVolumeControl>();
        // maxVolume scales the sound volume, so 0.8 × 0.5 gives 0.4; setting the music volume to 0
        // does not affect this sound control.
        control.maxVolume = 0.8f;
        try
        {
            EngineHost.Step();
            AudioVolumeControl.SetSoundVolume(0.5f);
            AudioVolumeControl.SetMusicVolume(0f);
            Assert.Equal(0.4f, source.volume, 3);

            // A 1-second fade that destroys the object at its end: halfway through, the volume is
            // about 0.4 / 2 = 0.2.
            control.FadeOut(1f, true);
            EngineHost.Run(0.5f);
            Assert.InRange(source.volume, 0.15f, 0.25f);
            EngineHost.Run(0.6f);
            Assert.True(go == null);
        }
        finally
        {
            AudioVolumeControl.SetMusicVolume(1f);
            AudioVolumeControl.SetSoundVolume(1f);
        }
    }

    [Fact]
    public void AVolumeControlFadedOutAtOnce_IsSilentAndGone()
    {
        var go = new GameObject("Effect");
        var source = go.AddComponent<AudioSource>();
        var control = go.AddComponent<AudioVolumeControl>();
        EngineHost.Step();
        control.FadeOut(1f);
        EngineHost.Run(0.2f);
        // A zero-length fade sets the volume to 0 at once, overriding the earlier 1-second fade,
        // and the object is gone one frame later.
        control.FadeOut(0f, true);
        Assert.Equal(0f, source.volume);
        EngineHost.Step();
        Assert.True(go == null);
    }
}
