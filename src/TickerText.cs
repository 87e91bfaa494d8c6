/*
 * Counts a TextMeshPro number from its current value to a target over a set time, with an optional
 * delay, prefix, suffix and comma grouping. RollTo sets up a roll; Update waits out the delay,
 * then lerps and rewrites the text only when the whole-number value changes. SetValue jumps
 * straight to a value.
 */
using TMPro;
using UnityEngine;

public class TickerText : MonoBehaviour
{
    public bool mUseCommas;
    public string mPrefix;
    public string mSuffix;
    public float mTarget;
    public float mCurTime;
    public float mDelay;
    public TextMeshProUGUI mCtlText;

    public float mTimeToRollDown = 0.17f;
    public float mTimeToRollUp = 0.25f;

    float mCurrent;
    float mStart;

    float mDelayTimer;
    /// <summary>
    /// Starts at 0, so Update does nothing until the first RollTo.
    /// </summary>
    float mTimeToRoll;

    void Awake()
    {
        if (mCtlText == null)
            mCtlText = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if (mDelayTimer > 0)
        {
            mDelayTimer -= Time.deltaTime;
            // Any leftover time in the delay frame is dropped; the roll starts on the next frame.
            if (mDelayTimer <= 0)
                mDelayTimer = 0;

            return;
        }

        if (mCurTime >= mTimeToRoll)
            return;

        mCurTime += Time.deltaTime;

        if (mCurTime > mTimeToRoll)
        {
            mCurTime = mTimeToRoll;
        }

        // Example: from 100 to 200 rolling up over 0.25 s, at mCurTime 0.1 t is 0.4, giving 140.
        // The cast truncates toward zero.
        int val = (int)Mathf.Lerp(mStart, mTarget, mCurTime / mTimeToRoll);
        if ((int)mCurrent != val)
        {
            mCurrent = val;
            UpdateTextDisplay(mCurrent);
        }
    }

    public void RollTo(int target, int start = -1, float delayOverride = -1.0f)
    {
        if (start >= 0)
        {
            // A negative start keeps the value now on display.
            mCurrent = start;
        }

        // Skips a roll that would show the same number it already shows.
        if (mTarget == target && mCurrent == target)
            return;

        mCurTime = 0.0f;
        mStart = mCurrent;
        mTarget = target;

        if (delayOverride > 0.0f)
        {
            mDelayTimer = delayOverride;
        }
        else
        {
            mDelayTimer = mDelay;
        }


        // Equal values count as rolling up.
        if (mStart <= mTarget)
        {
            mTimeToRoll = mTimeToRollUp;
        }
        else
        {
            mTimeToRoll = mTimeToRollDown;
        }

        // Shows the start value at once, before any delay runs.
        UpdateTextDisplay(mCurrent);
    }

    public void SetValue(int target)
    {
        mStart = target;
        mCurrent = target;
        mTarget = target;
        UpdateTextDisplay(mCurrent);
    }

    private void UpdateTextDisplay(float value)
    {
        // A fixed en-US culture keeps comma grouping, where mUseCommas asks for it, the same on
        // every device.
        mCtlText.text = mPrefix + value.ToString(mUseCommas ? "N0" : "F0", new System.Globalization.CultureInfo("en-US")) + mSuffix;
    }
}
