// Stand-in for the Unity engine: the UI controls, events, pointer interfaces and analytics the
// scripts use. Setting a control's value to a new one invokes its onValueChanged, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal List<Delegate> mCalls = new List<Delegate>();

        // A copy whose listeners on cloned objects call the clones instead.
        internal UnityEventBase CloneRemapped(Dictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate call in mCalls)
            {
                copy.mCalls.Add(call.Target != null && map.TryGetValue(call.Target, out object target) ? Delegate.CreateDelegate(call.GetType(), target, call.Method) : call);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { mCalls.Add(call); }
        public void RemoveListener(UnityAction call) { mCalls.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in mCalls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { mCalls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { mCalls.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in mCalls.ToArray())
                call(arg0);
        }

        // A control's value setter: a new value is kept and announced.
        internal void Change(ref T0 field, T0 value)
        {
            if (EqualityComparer<T0>.Default.Equals(field, value))
                return;
            field = value;
            Invoke(value);
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { mCalls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { mCalls.Remove(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in mCalls.ToArray())
                call(arg0, arg1);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        float mFillAmount = 1.0f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return mFillAmount; }
            set { mFillAmount = Mathf.Clamp(value, 0, 1); }
        }
    }

    public class Toggle : MonoBehaviour
    {
        bool mIsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return mIsOn; }
            set { onValueChanged.Change(ref mIsOn, value); }
        }
    }

    public class Slider : MonoBehaviour
    {
        float mValue;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return mValue; }
            // Within the slider's range, 0 to 1 as Unity's default.
            set { onValueChanged.Change(ref mValue, Mathf.Clamp(value, 0, 1)); }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        int mValue;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        /// <summary>
        /// Unity's Dropdown setter also refreshes its shown caption; this stub has no caption and
        /// only clamps the value and raises the event.
        /// </summary>
        public int value
        {
            get { return mValue; }
            // One of the options.
            set { onValueChanged.Change(ref mValue, Math.Max(Math.Min(value, options.Count - 1), 0)); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity's PointerEventData carries much more, such as button, delta and raycast results, and
    /// takes an EventSystem in its constructor; this stub holds only the position.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.Analytics
{
    // The analytics service can't be had: each event is one line on the console.
    public static class Analytics
    {
        /// <summary>
        /// Unity's CustomEvent returns an AnalyticsResult telling whether the event was accepted;
        /// this one returns nothing.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}");
        }
    }
}
