/*
 * Replaces {PLAYER_COLOR} in Localize.MainTranslation with the translation of the Color/Red term,
 * doing nothing when that text is null or empty.
 */
using UnityEngine;

namespace I2.Loc
{
	public class CallbackNotification : MonoBehaviour 
	{	
		public void OnModifyLocalization()
		{
            if (string.IsNullOrEmpty(Localize.MainTranslation))
                return;

			string StrValue = LocalizationManager.GetTermTranslation("Color/Red");
			Localize.MainTranslation = Localize.MainTranslation.Replace("{PLAYER_COLOR}", StrValue);
        }
	}
}
