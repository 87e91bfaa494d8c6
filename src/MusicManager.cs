/*
 * Plays music on two AudioSources so a new clip can fade in while the old one fades out.
 * CrossFadeTo starts the new clip silently on whichever source is not current, then the CrossFade
 * coroutine ramps both volumes over mCrossFadeDuration, up to the music setting. At the end it
 * makes the new source current and stops the old one. Instance is set in Awake for global access.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour {
    public static MusicManager Instance;
    public AudioSource mPrimarySource;
    public AudioSource mSecondarySource;
    public float mCrossFadeDuration = 1.0f;

    /// <summary>
    /// The audible source; starts as the primary source and changes only when a crossfade finishes.
    /// </summary>
    AudioSource mCurrentSource;

    void Awake(){
        Instance = this;
        mCurrentSource = mPrimarySource;
    }

    public void CrossFadeTo(AudioClip clip){
        AudioSource newSource;
        // The idle source receives the new clip, so the playing one keeps sounding while it fades.
        if(mCurrentSource == mPrimarySource)
            newSource = mSecondarySource;
        else
            newSource = mPrimarySource;

        newSource.clip = clip;
        newSource.volume = 0.0f;
        newSource.Play();

        StartCoroutine(CrossFade());
    }

    /// <summary>
    /// progress can pass 1 on the last frame; Lerp clamps, so volumes end at exactly 0 and the music
    /// setting. With duration 1.0, music at 1 and 0.25 seconds elapsed, the old source is at 0.75
    /// and the new at 0.25.
    /// </summary>
    IEnumerator CrossFade(){
        float time = 0.0f;
        // The target volume is read once, so music setting changes during a fade are not followed
        // until the next fade.
        float volume = Game.Instance.GetSettings().mMusic;

        if(mCurrentSource == mPrimarySource){
            while(time <= mCrossFadeDuration){
                time += Time.deltaTime;
                float progress = time / mCrossFadeDuration;
                mPrimarySource.volume = Mathf.Lerp(volume, 0.0f, progress);
                mSecondarySource.volume = Mathf.Lerp(0.0f, volume, progress);
                yield return null;
            }
            // The current source is switched only after the loop ends, so it still names the
            // outgoing source for the whole fade.
            mCurrentSource = mSecondarySource;
            mPrimarySource.Stop();
        }
        else{
            while(time <= mCrossFadeDuration){
                time += Time.deltaTime;
                float progress = time / mCrossFadeDuration;
                mPrimarySource.volume = Mathf.Lerp(0.0f, volume, progress);
                mSecondarySource.volume = Mathf.Lerp(volume, 0.0f, progress);
                yield return null;
            }
            mCurrentSource = mPrimarySource;
            mSecondarySource.Stop();
        }
    }
}
