/*
 * Assigns term names to a LocalizedString and logs it, once as is and once after converting it
 * implicitly to a plain string.
 */
using UnityEngine;

namespace I2.Loc
{
	public class Example_LocalizedString : MonoBehaviour 
	{
		public LocalizedString _MyLocalizedString;

		public string _NormalString;

		[TermsPopup]
		public string _StringWithTermPopup;

		void Start()
		{
			_MyLocalizedString = "Term1";
			Debug.Log( _MyLocalizedString );

			_MyLocalizedString = "Term2";
			string Str = _MyLocalizedString;
			Debug.Log( Str );
		}
	}
}
