/*
 * Handles the mouse for one symbol. Each frame it tests the mouse against a 66-unit square centred
 * on the symbol, but only when the symbol is settled on a matchable tile, not webbed, popping or
 * under a good bonus hover, and input is allowed. A press inside sends "SYM_SELECTED", and
 * dragging in with the button held sends "SYM_HOVERED" once per entry. The symbol gets focus while
 * the mouse is over it and loses it otherwise. The early returns leave focus and mIsSelected as
 * they were.
 */
using com.ootii.Messages;
using UnityEngine;

[RequireComponent(typeof(Symbol))]
[RequireComponent(typeof(Fall))]
public class SymbolSelector : MonoBehaviour
{
    /// <summary>
    /// Stops SYM_HOVERED from repeating while the button stays held inside; it is cleared on
    /// release inside or when the mouse leaves.
    /// </summary>
    bool mIsSelected = false;

    Symbol mSymbol;
    Fall mFall;

    private void Awake()
    {
        mSymbol = GetComponent<Symbol>();
        mFall = GetComponent<Fall>();
    }


    private void Update()
    {
        // it must not be moving to match
        if (mSymbol.IsPendingFall() == true || mFall.IsFalling() == true)
            return;

        if (mSymbol.MyTile == null)
            return;

        if (mSymbol.MyTile.CanBeMatched() == false)
            return;

        // don't do anything with webs
        if (mSymbol.IsWeb() == true)
            return;

        if (mSymbol.MyTile.IsBonusHover() == true)
            return;

        if (mSymbol.IsPopping() == true)
            return;

        if (Globals.AllowInput == false)
            return;

        // The ranges are half-open, [x - 33, x + 33), so two symbols 66 apart never both claim the
        // same point.
        if (Input.GetMouseButtonDown(0))
        {
            // test for mouse press
            if (Globals.mousePosition.x >= transform.position.x - 33.0f)
            {
                if (Globals.mousePosition.x < transform.position.x + 33.0f)
                {
                    if (Globals.mousePosition.y >= transform.position.y - 33.0f)
                    {
                        if (Globals.mousePosition.y < transform.position.y + 33.0f)
                        {
                            // Setting the flag here keeps the hover block below from also sending
                            // SYM_HOVERED in the same frame.
                            mIsSelected = true;
                            MessageDispatcher.SendMessageData("SYM_SELECTED", this.gameObject);
                        }
                    }
                }
            }
        }

        // overlapping?
        if (Globals.mousePosition.x >= transform.position.x - 33.0f)
        {
            if (Globals.mousePosition.x < transform.position.x + 33.0f)
            {
                if (Globals.mousePosition.y >= transform.position.y - 33.0f)
                {
                    if (Globals.mousePosition.y < transform.position.y + 33.0f)
                    {
                        mSymbol.Focus();

                        if (Input.GetMouseButton(0))
                        {
                            if (mIsSelected == false)
                            {
                                MessageDispatcher.SendMessageData("SYM_HOVERED", this.gameObject);
                                mIsSelected = true;
                            }
                        }
                        else
                            mIsSelected = false;

                        return;
                    }
                }
            }
        }

        mSymbol.LostFocus();
        mIsSelected = false;
    }

}
