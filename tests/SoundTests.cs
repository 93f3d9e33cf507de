/*
 * Tests that music and effects play through PooledSound objects managed by SoundManager and
 * FXManager. Load builds a scene with a back button, sets the saved music and sound flags, loads
 * the formation scene, initializes the dialog manager and steps one frame. The first test covers
 * reusing the current music, tracking loops, pooling and reusing a finished effect, and clearing
 * loops and the pool on leaving while music continues. The second covers switched-off audio and
 * replacing the music.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundTests
{
    // A formation with its back button; music and effects switched on or off as the menu saved them.
    static void Load(bool music, bool sound)
    {
        Scene.Fresh(name =>
        {
            Scene.Basics();
            Scene.Ui("backButton").AddComponent<Button>();
            Scene.Obj("BackButton").With<BackButton>();
            Scene.Activate();
        });
        // The saved flags are set before the scene loads, so they are in place when it starts.
        SaveProgress.SetMusicEnabled(music);
        SaveProgress.SetSoundEnabled(sound);
        EngineHost.LoadScene("FormationCordobes");
        GameDialogManager.Instance.Initialize();
        Scene.Step();
    }

    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects, so deactivated pooled sounds are counted
    /// too.
    /// </summary>
    static PooledSound[] Sounds { get { return Resources.FindObjectsOfTypeAll<PooledSound>(); } }

    [Fact]
    public void MusicAndEffectsPlayThroughPooledSoundsAndLoopsStopOnLeavingTheScene()
    {
        Load(true, true);
        AudioClip music = Resources.Load<AudioClip>("Audio/formation");
        SoundManager.Instance.playMusic(music);
        PooledSound background = SoundManager.Instance.BackgroundMusic;
        Assert.Equal("formation", background.name);
        Assert.True(background.GetComponent<AudioSource>().loop);
        Scene.Run(3);
        // Replaying the clip that is already playing keeps the same PooledSound instead of
        // creating another.
        SoundManager.Instance.playMusic(music);
        Assert.Same(background, SoundManager.Instance.BackgroundMusic);
        Assert.True(SoundManager.Instance.isMusicPlaying());

        FXManager.Instance.Play(FXManager.SFX.AMBIENTE_FORMACION, true, 1f);
        PooledSound ambient = Assert.Single(SoundManager.Instance.looping);
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        PooledSound tap = Sounds.Single(s => s.name == "sfxTap");
        Assert.True(tap.GetComponent<AudioSource>().isPlaying);
        // After 1.5 seconds the one-shot tap has ended and is deactivated and kept in the pool,
        // not destroyed.
        Scene.Run(1.5f);
        Assert.False(tap.gameObject.activeSelf);
        Assert.Contains(tap, SoundManager.Instance.pool);
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        Assert.True(tap.GetComponent<AudioSource>().isPlaying);
        // The replay reused the pooled object, so still only one sfxTap exists.
        Assert.Single(Sounds, s => s.name == "sfxTap");
        FXManager.Instance.StopSound(FXManager.SFX.TAP);
        Scene.Step();
        // Destroy takes effect at frame end, hence the Step; a destroyed Unity object converts to
        // false.
        Assert.False(tap);

        // leaving through the back button: Alana asks, a yes stops the loops and loads the world map
        EngineHost.Tap(GameObject.Find("backButton"));
        // Waits for the confirmation dialog before tapping yes.
        Scene.Run(4);
        EngineHost.Tap(GameObject.Find("yesButton"));
        Scene.Step(2);
        Assert.Equal("WorldMap", Scene.ActiveScene);
        Assert.False(ambient);
        Assert.Empty(SoundManager.Instance.looping);
        Assert.Empty(SoundManager.Instance.pool);
        Assert.True(background.GetComponent<AudioSource>().isPlaying);
        Scene.NoErrors();
    }

    [Fact]
    public void NothingPlaysWhenSwitchedOffAndMusicStartsWhenSwitchedBackOn()
    {
        Load(false, false);
        AudioClip music = Resources.Load<AudioClip>("Audio/formation");
        SoundManager.Instance.playMusic(music);
        FXManager.Instance.Play(FXManager.SFX.AMBIENTE_FORMACION, true, 1f);
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        // Nothing plays when both are off, so no PooledSound was even created.
        Assert.Empty(Sounds);
        Assert.False(SoundManager.Instance.isMusicPlaying());

        // Only music is switched back on; effects stay off.
        SaveProgress.SetMusicEnabled(true);
        SoundManager.Instance.playMusic(music);
        Assert.True(SoundManager.Instance.isMusicPlaying());
        PooledSound first = SoundManager.Instance.BackgroundMusic;
        SoundManager.Instance.playMusic(Resources.Load<AudioClip>("Audio/map"));
        // The step lets the replaced music's destruction complete before checking it.
        Scene.Step();
        Assert.False(first);
        Assert.Equal("map", SoundManager.Instance.BackgroundMusic.name);
        Assert.Single(Sounds);
        Scene.NoErrors();
    }
}
