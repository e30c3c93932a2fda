// Job 21: sound and music.
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    /// <summary>
    /// Builds a bare AudioClip carrying only a name and a length; the waits below are sized against
    /// these lengths, e.g. the 1 s honk is over within the 1.2 s run.
    /// </summary>
    static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }

    [Fact]
    public void SpawnSoundFootstepsAndCombatMusicPlay()
    {
        // The SoundManager shares its object with an AudioSource, and the spawn-sound assertion
        // reads its clip and playing state from that source.
        GameObject managerObj = new GameObject("SoundManager");
        AudioSource managerSource = managerObj.AddComponent<AudioSource>();
        SoundManager sound = managerObj.AddComponent<SoundManager>();
        sound.undeadSpawnSound = Clip("undead_spawn", 1f);
        // The positional prefab must not play on its own, so a playing footstep source found later
        // can only have been started by the game.
        sound.soundAtPositionPrefab = EngineHost.Prefab("sound_at_position", p => p.AddComponent<AudioSource>().playOnAwake = false);
        // The test never starts the song; it expects the game to start it once combat begins and
        // to leave the 0.8 volume set here unchanged.
        AudioSource song = new GameObject("StreamingSong").AddComponent<AudioSource>();
        song.playOnAwake = false;
        song.loop = true;
        song.clip = Clip("combat_song", 60f);
        song.volume = 0.8f;
        SoundData step = EngineHost.Prefab("footstep", p => p.AddComponent<SoundData>()).GetComponent<SoundData>();
        step.audioClips = new[] { Clip("step_l", 0.3f) };

        MissionScene.Mission mission = MissionScene.BuildBase();
        GameObject model = mission.ZombiePrefab.transform.GetChild(0).gameObject;
        // An event 0.2 s into the run clip calls DoFootstepL, and CharacterAudio.footstepL
        // supplies the SoundData, so every running zombie produces step sounds.
        model.animation.GetClip("run_noZ_slow_unity").AddEvent(MissionScene.Event(0.2f, "DoFootstepL"));
        mission.ZombiePrefab.AddComponent<CharacterAudio>().footstepL = step;

        MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        MissionScene.Place(mission.ZombiePrefab, new Vector3(2f, 0f, 0f), true);
        // The human stands 10 m away with aggro IgnoreSensor, so it does not react to the zombies,
        // while the zombies are expected to sense it and run toward it.
        MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 10f), false).CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        // Two steps let both placed zombies come up before the spawn sound is checked on the
        // manager's source.
        EngineHost.Step(2);
        Assert.Same(sound.undeadSpawnSound, managerSource.clip);
        Assert.True(managerSource.isPlaying);

        // Both zombies sense the human and run to it: the song starts and their steps sound where they run.
        Assert.True(EngineHost.RunUntil(() => song.isPlaying, 3f));
        Assert.Equal(0.8f, song.volume, 3);
        // Step sources are created at run time, so they are found by their clip and not by a
        // reference; the wait is capped at 3 s.
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectsOfType<AudioSource>().Any(s => s.clip == step.audioClips[0]), 3f));
        AudioSource stepSource = Object.FindObjectsOfType<AudioSource>().First(s => s.clip == step.audioClips[0]);
        Assert.True(stepSource.isPlaying);
        // One second outlasts the 0.3 s step clip, after which the source object is expected to
        // have been destroyed.
        EngineHost.Run(1f);
        Assert.True(stepSource == null);   // its destructor removed it once the step was heard
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MusicFadesOutAfterAQuietSpellAndComesBackWhenTheFightResumes()
    {
        GameObject managerObj = new GameObject("SoundManager");
        managerObj.AddComponent<AudioSource>();
        SoundManager sound = managerObj.AddComponent<SoundManager>();
        AudioSource song = new GameObject("StreamingSong").AddComponent<AudioSource>();
        song.playOnAwake = false;
        song.loop = true;
        song.clip = Clip("combat_song", 60f);
        MissionScene.Mission mission = MissionScene.BuildBase();
        LevelInfo info = Object.FindObjectOfType<LevelInfo>();
        // An initial expiration of 2 is what lets the first request below start nothing and the
        // second start the song; with a 4 s fade, the volume three seconds later is expected to
        // lie between 0.5 and 0.9, neither at full nor at silence.
        info.streamingSongExpirationInitial = 2;
        info.streamingSongFadeOutDuration = 4f;
        MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        MissionScene.Place(mission.ZombiePrefab, new Vector3(2f, 0f, 0f), true);
        EngineHost.Step(2);

        sound.RequestStreamingSong();   // a lone request starts nothing
        Assert.False(song.isPlaying);
        sound.RequestStreamingSong();
        Assert.True(song.isPlaying);
        EngineHost.Run(3f);
        Assert.True(song.volume < 0.9f && song.volume > 0.5f);   // fading out

        // A request made during the fade must lift the volume back up, and after 5 s, longer than
        // the 4 s fade, it must still be above 0.95, so the fade was cancelled and not just
        // interrupted.
        sound.RequestStreamingSong();
        EngineHost.Run(5f);
        Assert.True(song.volume > 0.95f);   // back up, and no fade-out left to pull it down
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheMusicOptionScalesSoundsWhileTheyPlay()
    {
        SoundManager sound = new GameObject("SoundManager", typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
        EngineHost.Step();
        // A music volume of 0.5 scales a playing source: the horn's 0.8 becomes 0.4 while the 1 s
        // clip plays and returns to 0.8 once it has ended.
        sound.SetMusicVolume(0.5f);
        AudioSource horn = new GameObject("horn").AddComponent<AudioSource>();
        horn.volume = 0.8f;
        sound.PlayAudioClip(Clip("honk", 1f), horn);
        // A second play on the same source checks that the scaling does not compound, since 0.8 ×
        // 0.5 × 0.5 would give 0.2.
        sound.PlayAudioClip(Clip("honk", 1f), horn);
        Assert.Equal(0.4f, horn.volume, 3);   // the second play does not halve it again
        EngineHost.Run(1.2f);
        Assert.Equal(0.8f, horn.volume, 3);
        SoundData shout = EngineHost.Prefab("shout", p => p.AddComponent<SoundData>()).GetComponent<SoundData>();
        shout.audioClips = new[] { Clip("shout", 1f) };
        // When played through SoundData, the source is expected to sit at exactly the music
        // volume, 0.5.
        sound.PlaySound(shout, horn);
        Assert.Equal(0.5f, horn.volume, 3);
        Assert.Empty(EngineHost.Exceptions);
    }
}
