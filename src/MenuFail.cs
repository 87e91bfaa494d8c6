/*
 * Confirming a failed level logs a "Level Failed" analytics event with the level id, then fades
 * out; the fade callback clears the game, pops this menu and pushes the main menu.
 */
using Beam.StringExtensions;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class MenuFail : MenuBase
{
   public void OnOk()
   {
      AudioManager.Instance.PlayButtonClick();

      string action             = "Level Failed";

      Dictionary<string, object> parameters = new Dictionary<string, object>()
      {
         {"level id", mGame.GetLevelId()}
      };

      Analytics.CustomEvent(action, parameters);

      MenuManager.FadeToMenu(string.Empty, delegate
                                           {
                                              mGame.ClearGame();
                                              MenuManager.PopMenu();
                                              MenuManager.PushMenu("MenuMain");
                                           });
   }
}
