/*
 * Keeps a fixed pool of ScoreBlip objects, built once in Start from mBlipPrefab, and hands them
 * out round-robin for score popups. CreateBlip reuses the next pooled blip whether or not it is
 * still showing, so with mNumBlips of 3 the fourth call takes over the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlipManager : MonoBehaviour
{

	//{region Singleton
	public static BlipManager Instance;
	//}endregion

	public ScoreBlip mBlipPrefab;

	public int mNumBlips;

	private int mIndex;

	private List<ScoreBlip> mBlips = new List<ScoreBlip>();

	//////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		//singleton
		Instance = this;

		mIndex = 0;
	}

	//////////////////////////////////////////////////////////////////////////

	void Start()
	{
		for (int i = 0; i < mNumBlips; i++)
		{
			ScoreBlip b = Instantiate(mBlipPrefab, this.transform);
			b.gameObject.SetActive(false);
			mBlips.Add(b);
		}
	}

	//////////////////////////////////////////////////////////////////////////

	public void SpawnBlip(Vector3 pos, int score)
	{
		ScoreBlip blip = CreateBlip(pos.x, pos.y, Color.white);
		blip.Play(score);
	}
	//////////////////////////////////////////////////////////////////////////

	public void SpawnBlip(Vector3 pos, int score, Color c)
	{
		ScoreBlip blip = CreateBlip(pos.x, pos.y, c);
		blip.Play(score);
	}

	//////////////////////////////////////////////////////////////////////////

	public ScoreBlip CreateBlip(float x, float y, Color c)
	{
		// mIndex wraps to 0 once past the end, and the post-increment on return advances it for
		// the next call.
		if (mIndex >= mBlips.Count)
			mIndex = 0;

		mBlips[mIndex].gameObject.SetActive(true);
		mBlips[mIndex].transform.position = new Vector3(x, y);
		mBlips[mIndex].GetComponent<TMPro.TextMeshPro>().color = c;
		return mBlips[mIndex++];
	}
	//////////////////////////////////////////////////////////////////////////
}
