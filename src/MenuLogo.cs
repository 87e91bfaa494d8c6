/*
 * Runs the splash sequence. Each activation shows one logo for mTimeToStay seconds, then fades to
 * MenuLogo again for the next logo, or to MenuTitle once all are shown. The static mLogoIndex
 * advances once per activation and carries the position between activations. On first use the menu
 * loads numbered Splash jpg files from a Branding folder beside the data folder. If any load, they
 * are shown and then the built-in sprite; otherwise the list set in the inspector is used.
 */
using UnityEngine;
using UnityEngine.UI;
using Beam.Files;
using Beam.ObjectExtensions;
using System.IO;
using System;
using System.Collections.Generic;

public class MenuLogo : MenuBase
{
    #region Serialized Variables

    public float                mTimeToStay;
    public Image                mLogo;
    public Sprite               mCysaZoStudiosLogo;
    public List<Sprite>         mLogosFromGame;

    #endregion

    #region Constants

    /// <summary>
    /// Static, so disk logos load only once and the index survives the menu being reopened for each
    /// logo.
    /// </summary>
    public static List<Sprite>  mLogosFromDisk              = new List<Sprite>();
    public static int           mLogoIndex                  = 0;

    #endregion

    #region Local Data

    public bool                 mShownOurLogo;
    public bool                 mRunning;
    #endregion

    public override void Activate()
   {
      Texture2D                 tex;
      byte[]					data            = null;

      mRunning                  = true;

      base.Activate();

      if (mLogosFromDisk.Count == 0)
      {
         // The parent of the data folder.
         string					path_storage    = Directory.GetParent(Application.dataPath).ToString();

         if(Directory.Exists(path_storage + "/Branding") == true)
         {
            if(File.Exists(path_storage + "/Branding" + "/Splash1.jpg") == true)
            {
               data							= File.ReadAllBytes(path_storage + "/Branding" + "/Splash1.jpg");

               if(data != null)
               {
                  tex						= new Texture2D(1, 1);
                  tex.LoadImage(data);

                  Sprite					logo		= Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5F, 0.5F));

                  mLogosFromDisk.Add(logo);
               }
            }

            // Later files are read as Splash2, Splash3 and so on, stopping at the first missing
            // number or after Splash9. If Splash1 is missing, data stays null and none are read.
            int							i				= 2;

            while(data != null)
            {
               if(File.Exists(path_storage + "/Branding" + "/Splash" + i.ToString() + ".jpg") == true)
               {
                  data						= File.ReadAllBytes(path_storage + "/Branding" + "/Splash" + i.ToString() + ".jpg");

                  if(data != null)
                  {
                     tex					= new Texture2D(1, 1);
                     tex.LoadImage(data);

                     Sprite				logo			= Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5F, 0.5F));

                     mLogosFromDisk.Add(logo);
                  }
                  else
                  {
                     break;
                  }
               }
               else
               {
                  break;
               }

               i++;

               if(i > 9)
               {
                  break;
               }
            }
         }
      }

      ShowLogo();
      // The index advances after the logo is shown, so Update compares the number already shown.
      mLogoIndex++;

      mGame.ApplySettings();
   }

   private void ShowLogo()
   {
      if (mLogosFromDisk.Count > 0)
      {
         if (mLogoIndex >= mLogosFromDisk.Count)
         {
            // Shown once every disk logo has been shown.
            mLogo.sprite = mCysaZoStudiosLogo;
            mShownOurLogo = true;
         }
         else
         {
            mLogo.sprite = mLogosFromDisk[mLogoIndex];
         }
      }
      else
      {
         mLogo.sprite = mLogosFromGame[mLogoIndex];
      }
   }

   void Update()
   {
      if (mRunning == false)
         return;

      mTimeToStay				-= Time.deltaTime;

      if (mTimeToStay <= 0.0F)
      {
         mRunning               = false;
         // Resets the countdown to 2 seconds for a later activation of this component.
         mTimeToStay            = 2.0F;

         if (mLogosFromDisk.Count > 0)
         {
            // With two disk logos, the first two activations show logos 0 and 1. The third shows
            // the built-in sprite, sets mShownOurLogo and leaves the index at 3, and only then
            // does MenuTitle follow.
            if (mLogoIndex >= mLogosFromDisk.Count && mShownOurLogo)
            {
               MenuManager.FadeToMenu("MenuTitle");
            }
            else
            {
               MenuManager.FadeToMenu("MenuLogo");
            }
         }
         else
         {
            // Without disk logos, MenuTitle follows once every inspector logo has been shown.
            if (mLogoIndex >= mLogosFromGame.Count)
               MenuManager.FadeToMenu("MenuTitle");
            else
               MenuManager.FadeToMenu("MenuLogo");
         }
      }
   }
}
