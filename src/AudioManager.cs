/*
 * Plays game sound effects through a singleton set in Awake. Each named Play method passes its
 * clip to PlayOnce, which fires a one-shot on the first idle AudioSource in mAudioTracks and drops
 * the sound if every track is busy. Fireworks instead loop on the separate mLoopTrack until
 * StopFireworks.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	//{region Singleton
	public static AudioManager Instance;
	//}endregion

	public AudioClip mButtonClick;
	public AudioClip mFireworks;
	public AudioClip mTrumpet;
	public AudioClip mError;
	public AudioClip mBlockBreak;
	public AudioClip mCoinWin;

	/// <summary>
	/// PlaySymbolPopped picks one of these by index 0, 1 or 2, since the integer Random.Range
	/// excludes its upper bound of 3.
	/// </summary>
	public AudioClip []mSymbolPopped = new AudioClip[3];

	public List<AudioSource> mAudioTracks; //initted in inspector
	public AudioSource mLoopTrack; //separate audio source for sounds that need to be looped

	//////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		//singleton
		Instance = this;
	}

	//////////////////////////////////////////////////////////////////////////

	public void PlayBlockBreak()
	{
		PlayOnce(mBlockBreak);
	}
	//////////////////////////////////////////////////////////////////////////

	public void PlayCoinWin()
	{
		PlayOnce(mCoinWin);
	}

	//////////////////////////////////////////////////////////////////////////

	public void PlayError()
	{
		PlayOnce(mError);
	}

	//////////////////////////////////////////////////////////////////////////

	public void PlayTrumpet()
	{
		PlayOnce(mTrumpet);
	}

	//////////////////////////////////////////////////////////////////////////

	public void PlayButtonClick()
	{
		PlayOnce(mButtonClick);
	}

	//////////////////////////////////////////////////////////////////////////

	public void PlaySymbolPopped()
	{
		PlayOnce(mSymbolPopped[Random.Range(0, 3)]);
	}

	//////////////////////////////////////////////////////////////////////////

	public void LoopFireworks()
	{
		//loop the fireworks track
		mLoopTrack.clip = mFireworks;
		// Loop is set before Play so the clip repeats until StopFireworks stops mLoopTrack.
		mLoopTrack.loop = true;
		mLoopTrack.Play();
	}

	//////////////////////////////////////////////////////////////////////////

	public void StopFireworks()
	{
		mLoopTrack.Stop();
	}

	//////////////////////////////////////////////////////////////////////////

	//play a one-shot sound on a free audiosource track
	public void PlayOnce(AudioClip clip)
	{
		// Order in mAudioTracks sets priority: the first source not currently playing gets the
		// sound.
		AudioSource ausrc = FindFreeTrack();

		if(ausrc == null)
			return;

		ausrc.PlayOneShot(clip);
	}

	//////////////////////////////////////////////////////////////////////////

	AudioSource FindFreeTrack()
	{
		foreach(AudioSource ausrc in mAudioTracks)
		{
			if(ausrc.isPlaying == false)
				return ausrc;
		}
		// An empty list, or every source busy, returns null, and PlayOnce then drops the sound.
		return null;
	}
	//////////////////////////////////////////////////////////////////////////

}
