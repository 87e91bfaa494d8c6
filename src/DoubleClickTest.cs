using UnityEngine;

[RequireComponent(typeof(Symbol))]
public class DoubleClickTest : MonoBehaviour
{
    private bool one_click = false;
    private float timer_for_double_click = 0;

    float delay = 0.25f;
    Symbol mSymbol;

    private void Awake()
    {
        mSymbol = GetComponent<Symbol>();
    }

    private void Update()
    {
        CheckDoubleClick();
    }

    public void CheckDoubleClick()
    {
        // Returning here also skips the expiry check, so a pending first click survives while
        // input is off. It can pair with a click made just after input returns.
        if (!Globals.AllowInput) return;

        //Simulate click
        if (Input.GetMouseButtonDown(0))
        {
            // The hit box is a 66-unit square around the centre. The left and bottom edges count,
            // the right and top edges do not.
            if (Globals.mousePosition.x >= transform.position.x - 33f)
                if (Globals.mousePosition.x < transform.position.x + 33f)
                    if (Globals.mousePosition.y >= transform.position.y - 33f)
                        if (Globals.mousePosition.y < transform.position.y + 33f)
                        {
                          
                            // First click
                            if (!one_click)
                            {
                                one_click = true;
                                timer_for_double_click = Time.time;
                            }
                            else // Second click, actual double click
                            {
                                // Disable one click flag
                                one_click = false;
                                //ON DOUBLE CLICK ...

                                Object.FindObjectOfType<Game>().OnSymDoubleClicked(mSymbol);

                            }

                        }
        }
        // if the second click has not come within the delay,
        // it is no longer a double click
        if (one_click)
        {
            // Window of 0.25 s: a first press at t=1.00 pairs with one at 1.20. If it comes after
            // 1.25, it starts a new first click.
            if ((Time.time - timer_for_double_click) > delay)
            {
                one_click = false;
                //double click failed
            }
        }
    }
}
