/*
 * A reusable yes/no dialog. A caller pushes it and sets the title, the description, whether the
 * cancel button shows, and a callback. The confirm or cancel button then reports true or false to
 * that callback once. Show and Hide only toggle the canvas.
 */
using Beam.StringExtensions;
using System;
using UnityEngine;
using UnityEngine.Analytics;




public class MenuDialog : MenuBase
{
   public TMPro.TextMeshProUGUI mTxtTitle;
   public TMPro.TextMeshProUGUI mTxtDesc;
   public GameObject			mBtnCancel;

   private Action<bool> mOnConfirm;

   public void SetTitle(string title)
   {
      mTxtTitle.text			= title;
   }

   public void SetCallback(Action<bool> callback)
   {
      mOnConfirm				= callback;
   }

   public void SetDescription(string desc)
   {
      mTxtDesc.text				= desc;
   }

   public void ShowCancel(bool flag)
   {
      mBtnCancel.SetActive(flag);
   }

   public void Show()
   {
      mCanvas.enabled = true;
   }

   public void Hide()
   {
      mCanvas.enabled = false;
   }

   public void OnConfirm()
   {
      AudioManager.Instance.PlayButtonClick();
      // The menu is popped before the callback here, but after it in OnCancel.
      MenuManager.PopMenu();

      if (mOnConfirm != null)
      {
         mOnConfirm(true);
      }

      // The callback is cleared after use, so a handler from an earlier caller cannot fire on a
      // later use of the dialog.
      mOnConfirm                = null;
   }

   public void OnCancel()
   {
      AudioManager.Instance.PlayButtonClick();

      if (mOnConfirm != null)
      {
         mOnConfirm(false);
      }

      mOnConfirm                = null;

      MenuManager.PopMenu();
   }
}
