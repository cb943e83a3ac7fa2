/*
 * Plays music and sound effects through two AudioSources that Start adds to this object, so the
 * other methods rely on Start having run. An effect always plays once and cuts off the previous
 * effect. Music can loop, and it fades out over frames in Update after StopBgmWithFadeout.
 * Disabling a source through the setters makes its play method return without playing.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    AudioSource bgm;
    AudioSource se;
    bool isFadeout;

    // Use this for initialization
    void Start () {
        this.bgm = this.gameObject.AddComponent<AudioSource>();
        this.se = this.gameObject.AddComponent<AudioSource>();
    }
	
    public void PlaySe(AudioClip clip, float volume = 1.0f) {
        if (!this.se.enabled) {
            return;
        }

        this.se.Stop();
        this.se.clip = clip;
        this.se.loop = false;
        this.se.volume = volume;
        this.se.Play();
    }

    public void PlayBgm(AudioClip clip, bool loop, float volume = 1.0f) {
        if (!this.bgm.enabled) {
            return;
        }

        this.bgm.Stop();
        this.isFadeout = false;
        this.bgm.clip = clip;
        this.bgm.loop = loop;
        this.bgm.volume = volume;
        this.bgm.Play();
    }

    public bool IsPlayingSameAudioClip(AudioClip clip) {
        return this.bgm.isPlaying && clip == this.bgm.clip;
    }

    public void SetVolumeRate(float rate) {
        // Scales the current volume, so calls compound: rate 0.5 applied twice leaves a quarter.
        this.bgm.volume = bgm.volume * rate;
    }

    // Update is called once per frame
    void Update () {
        if (this.isFadeout) {
            if (0.0f < this.bgm.volume) {
                // At 0.5 per second, full volume 1.0 fades to silence in about two seconds, and
                // then the music stops.
                this.bgm.volume -= Time.deltaTime * 0.5f;
            }
            else {
                this.bgm.Stop();
                this.isFadeout = false;
            }
        }
    }

    public void StopBgmWithFadeout() {
        this.isFadeout = true;
    }

    public void StopBgm() {
        this.bgm.Stop();
    }

    public void PauseBgm() {
        this.bgm.Pause();
    }

    public void ResumeBgm() {
        this.bgm.Play();
    }

    public void SetBgmEnabled(bool enabled) {
        this.bgm.enabled = enabled;
    }

    public void SetSeEnabled(bool enabled) {
        this.se.enabled = enabled;

    }
}
