/*
 * Checks the audio manager through whole scenes: pooled and one-off sound effects, music
 * cross-fading between AudioSources on the manager itself, the volume settings, and that a single
 * manager survives a scene change. Every test begins with Game.Load, which resets both static
 * volumes to 1, so a volume set in one test never carries into the next.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void PlaySoundUsesAPooledSourceReusedOnceItEndsAndSkipsUnknownNames()
    {
        Game.Load("MainMenu");
        AudioManager audio = AudioManager.Instance;
        // The sound volume is static and is applied to the source picked for the next sound, so
        // 0.5 must reappear as that source's volume.
        AudioManager.soundVolume = 0.5f;
        audio.PlaySound("Shoot", audio.transform);
        AudioSource source = Assert.Single(Game.Playing("Shoot"));
        Assert.Equal(0.5f, source.volume);
        // Running 0.4 seconds lets the Shoot clip end, so Pickup must land on that same pooled
        // source rather than a new one.
        Host.Run(0.4f);
        audio.PlaySound("Pickup", audio.gameObject);
        Assert.Same(source, Assert.Single(Game.Playing("Pickup")));

        // An unknown name must create no object, so every object is counted before and after the
        // call.
        int sources = Host.Objects.Count;
        audio.PlaySound("Nothing", audio.transform);
        Assert.Equal(sources, Host.Objects.Count);
        // The AudioSource overload reports an unknown name on the console, so standard output is
        // captured for just that call and restored straight after.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        audio.PlaySound("Nothing", source);
        Console.SetOut(console);
        Assert.Contains("Could not find sound Nothing", log.ToString());
    }

    [Fact]
    public void PlayExpiringSoundPlaysOnACopyOfThePrefab()
    {
        Game.Load("MainMenu");
        GameObject place = new GameObject("Place");
        place.transform.position = new Vector3(1, 2, 3);
        AudioManager.Instance.PlayExpiringSound("BlockDestroyed", place.transform);
        AudioSource source = Assert.Single(Game.Playing("BlockDestroyed"));
        // The clone name shows the sound was instantiated from the ExpiringSound prefab rather
        // than drawn from the pool.
        Assert.Equal("ExpiringSound(Clone)", source.gameObject.name);
        Game.Near(place.transform.position, source.transform.position);
    }

    [Fact]
    public void PlayMusicCrossFadesOrSwitchesAtOnceAndFollowsTheMusicVolume()
    {
        Game.Load("MainMenu");
        AudioManager audio = AudioManager.Instance;
        AudioSource[] tracks = audio.gameObject.GetComponents<AudioSource>();
        audio.PlayMusic("Menu", true);
        // After half a fade the first track already reads 1, so the very first tune starts at full
        // volume without fading in.
        Host.Run(audio.fadeTime / 2);
        Assert.Equal(1, tracks[0].volume);
        audio.PlayMusic("Battle", true);
        Host.Run(audio.fadeTime / 2);
        // Halfway through the cross-fade both tracks sit near 0.5, compared to one decimal place.
        Assert.Equal(0.5f, tracks[0].volume, 1);
        Assert.Equal(0.5f, tracks[1].volume, 1);
        Assert.True(tracks[1].isPlaying);
        Host.Run(audio.fadeTime);
        Assert.Equal(0, tracks[0].volume);
        Assert.Equal(1, tracks[1].volume);

        // The integer overload switches at once: no frame runs between the call and the checks.
        audio.PlayMusic(2);
        Assert.Equal(0, tracks[1].volume);
        Assert.Equal(1, tracks[2].volume);
        audio.SetMusicVolume(0.4f);
        Assert.Equal(0.4f, tracks[2].volume, 3);
    }

    [Fact]
    public void OneAudioManagerLivesOnAcrossSceneLoads()
    {
        Game.Load("MainMenu");
        AudioManager first = AudioManager.Instance;
        Game.Find<MainMenu>().NewGame();
        Host.Run(0.04f);
        Assert.Equal("GameScene", Host.scene);
        Assert.True(first);
        Assert.Same(first, AudioManager.Instance);
        Assert.Single(Host.Objects, g => g.GetComponent<AudioManager>() != null);
    }
}
