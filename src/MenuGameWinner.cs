/*
 * After a win, OK fades out, clears the game, pops this menu and opens the map with
 * SetScroll(false), so the map appears at its target without the opening scroll.
 */
using Beam.StringExtensions;

public class MenuGameWinner : MenuBase
{
   protected override void Awake()
   {
      base.Awake();
   }

   public void OnOk()
   {
      MenuManager.FadeToMenu(string.Empty, delegate
                                           {
                                              mGame.ClearGame();
                                              MenuManager.PopMenu();
                                              MenuMap.SetScroll(false);
                                              MenuManager.PushMenu("MenuMap");
                                           });
   }
}
