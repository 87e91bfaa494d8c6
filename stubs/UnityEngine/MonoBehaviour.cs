// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke, and the yield
// instructions the scripts use.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mEnableSent;
        internal bool mStarted;

        // Runs the routine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine, this);
            if (!gameObject.activeInHierarchy)
            {
                // Unity logs this as an error, not a plain message, and the routine never runs in
                // either case; here a Coroutine already marked done comes back.
                Debug.Log("Coroutine couldn't be started because " + name + " is inactive");
                coroutine.mDone = true;
                return coroutine;
            }
            EngineHost.sCoroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in EngineHost.sCoroutines)
            {
                if (coroutine.mOwner == this)
                    coroutine.mDone = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.sInvokes.Add(new EngineHost.Invocation { mTarget = this, mMethod = methodName, mDue = Time.sTime + time });
        }

        public void CancelInvoke()
        {
            EngineHost.sInvokes.RemoveAll(i => i.mTarget == this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    // Any other yielded value resumes the routine in the next frame.
    public sealed class Coroutine : YieldInstruction
    {
        readonly IEnumerator mRoutine;
        internal readonly MonoBehaviour mOwner;
        internal bool mDone;
        int mFrame;
        double mResumeAt;
        Coroutine mWaitFor;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            mRoutine = routine;
            mOwner = owner;
        }

        internal bool Ready
        {
            get
            {
                if (mWaitFor != null)
                    return mWaitFor.mDone;
                return Time.frameCount > mFrame && Time.sTime >= mResumeAt - 1e-5;
            }
        }

        internal void Step()
        {
            if (!mRoutine.MoveNext())
            {
                mDone = true;
                return;
            }
            mFrame = Time.frameCount;
            mWaitFor = mRoutine.Current as Coroutine;
            mResumeAt = mRoutine.Current is WaitForSeconds wait ? Time.sTime + wait.mSeconds : 0;
        }
    }
}
