/*
 * Plays the table's sound effects and drives the background music. Each effect clip gets its own
 * silent, non-looping AudioSource added to this object in Start, while music goes through the
 * AudioSource already on the Game object, so Start must run before any Play or SetMusicVolume
 * call. Effects are scaled by soundVolume and skipped entirely when it is below 0.05. Music starts
 * or stops as its volume crosses that same 0.05 threshold.
 */
using System;
using Random = System.Random;
using UnityEngine;
using UnityEngine.UI;

public class Audio : Singleton<Audio> {

    public AudioClip ballToHoleClip;
    public AudioClip ballCollisionClip;
    public AudioClip ballEdgeHitClip;
    public AudioClip cueBallHitClip;
    public AudioClip mainMenuClip;
    public AudioClip eightBallClip;
    public AudioClip nineBallClip;
    public AudioClip onePocketClip;
    public AudioClip straightPoolClip;
    public AudioClip ingameClip;

    public float soundVolume;
    public float musicVolume;

    private AudioSource ballToHoleSource;
    private AudioSource ballCollisionSource;
    private AudioSource ballEdgeHitSource;
    private AudioSource cueBallHitSource;
    private AudioSource musicSource;

    void Start()
    {
        // The music source belongs to the Game object, so Game's instance must exist before this
        // Start runs.
        musicSource = Game.Instance.gameObject.GetComponent<AudioSource>();
        ballToHoleSource = CreateAudioSourceFromClip(ballToHoleClip);
        ballCollisionSource = CreateAudioSourceFromClip(ballCollisionClip);
        ballEdgeHitSource = CreateAudioSourceFromClip(ballEdgeHitClip);
        cueBallHitSource = CreateAudioSourceFromClip(cueBallHitClip);
    }

    private AudioSource CreateAudioSourceFromClip(AudioClip audioClip)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = audioClip;
        source.loop = false;
        source.playOnAwake = false;
        // Starts silent; each Play method sets the real volume just before playing.
        source.volume = 0.0f;

        return source;
    }

    public void PlayBallToHole(float volume)
    {
        // Skipping near-zero volumes avoids starting a clip that could not be heard anyway.
        if (soundVolume < 0.05f)
            return;

        // The caller's volume is scaled by the global setting, e.g. 0.5 with soundVolume 0.8 plays
        // at 0.4. Reusing one source per clip means a new call restarts that clip rather than
        // layering a second copy.
        ballToHoleSource.volume = volume * soundVolume;
        ballToHoleSource.Play();
    }

    public void PlayBallCollision(float volume)
    {
        if (soundVolume < 0.05f)
            return;

        ballCollisionSource.volume = volume * soundVolume;
        ballCollisionSource.Play();
    }

    public void PlayBallHittingEdge(float volume)
    {
        if (soundVolume < 0.05f)
            return;

        ballEdgeHitSource.volume = volume * soundVolume;
        ballEdgeHitSource.Play();
    }

    public void PlayCueHittingBall(float volume)
    {
        if (soundVolume < 0.05f)
            return;

        cueBallHitSource.volume = volume * soundVolume;
        cueBallHitSource.Play();
    }

    public void SetMusicVolume(float volume)
    {
        musicSource.volume = volume;

        // Music is stopped at or below 0.05 and otherwise resumed only if it is not already
        // playing, so repeated slider changes do not restart the track.
        if (volume <= 0.05f)
        {
            musicSource.Stop();
        }
        else if (musicSource.isPlaying == false)
        {
            musicSource.Play();
        }
    }

    public void PlayMainMusic()
    {
        // The clip is swapped even while music is muted, so a later SetMusicVolume above the
        // threshold plays the new clip.
        musicSource.GetComponent<AudioSource>().clip = mainMenuClip;
        // This checks the saved gameSettings value, not the musicVolume field or the source's
        // current volume.
        if (Game.Instance.gameSettings.musicVolume >= 0.05f)
            musicSource.Play();
    }

    public void PlayMusic(AudioClip clip)
    {
        musicSource.GetComponent<AudioSource>().clip = clip;
        if (Game.Instance.gameSettings.musicVolume >= 0.05f)
            musicSource.Play();
    }
}
