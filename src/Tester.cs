/*
 * Pops each symbol in a list set in the Inspector, without force, so Symbol.Pop's refusal rules
 * apply.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tester : MonoBehaviour
{
    public List<Symbol> mSymbols;

    public void PopSymbols()
    {
        foreach (Symbol s in mSymbols)
        {
            s.Pop();
        }
    }


}
