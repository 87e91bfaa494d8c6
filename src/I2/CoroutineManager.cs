using UnityEngine;
using System.Collections;

namespace I2
{
	public class CoroutineManager : MonoBehaviour
	{
		static CoroutineManager mInstance = null;
		
		public static Coroutine Start( IEnumerator coroutine )
		{
			if (mInstance == null)
			{
				var go = new GameObject("_Coroutiner");
				go.hideFlags |= HideFlags.HideAndDontSave;
				mInstance = go.AddComponent<CoroutineManager>();

			#if ! UNITY_EDITOR
				if (Application.isPlaying)
					DontDestroyOnLoad(go);
			#endif
			}
			return mInstance.StartCoroutine (coroutine);
		}
	}
}
