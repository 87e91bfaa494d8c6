using UnityEngine;

public class AutoDestroy : MonoBehaviour
{

	public float mTimeToDestroy;

	// Use this for initialization
	void Start()
	{
		// The delay is in seconds and is counted from Start, not from instantiation.
		Destroy(this.gameObject, mTimeToDestroy);
	}


}
