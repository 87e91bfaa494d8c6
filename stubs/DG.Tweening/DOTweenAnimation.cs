// Stand-in for DOTween's animation component: nothing is drawn, so a play completes at once.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public UnityEvent onComplete = new UnityEvent();

        bool mComplete;

        public void DOPlay()
        {
            if (mComplete)
                return;
            mComplete = true;
            onComplete.Invoke();
        }

        // Playing backwards, restarting and rewinding all end at the start, with no callback.
        public void DOPlayBackwards() { mComplete = false; }

        public void DORestart(bool fromHere) { mComplete = false; }

        public void DORewind() { mComplete = false; }
    }
}
