// Stand-in for the HOTween tween library (Holoville.HOTween): tweens of named fields/properties by reflection, sequences, eases, driven by a hidden component.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public enum UpdateType { Update, TimeScaleIndependentUpdate }
    public enum EaseType { EaseOutQuad, EaseInOutQuad, EaseInOutSine }   // EaseOutQuad is the default

    public static class HOTween
    {
        // Taken by each tween and sequence when made; TimeScaleIndependentUpdate runs on Time.unscaledDeltaTime.
        public static UpdateType defUpdateType = UpdateType.Update;

        /// <summary>
        /// Unlike HOTween, which applies these options, this stub ignores all three: the driver
        /// object is made on the first Play and is always kept across level loads.
        /// </summary>
        public static void Init(bool permanentInstance, bool renameInstance, bool allowEditorPreview) { }
        /// <summary>
        /// With HOTween's overwrite manager on, a new tween stops older tweens of the same property
        /// on the same target. Here both keep running, and the one whose sequence joined the driver
        /// later sets the value last each frame.
        /// </summary>
        public static void EnableOverwriteManager(bool enable) { }   // no overwriting is modelled

        // Plays at once (as a one-tween sequence) unless the parms say Pause().
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener t = new Tweener(target, duration, parms);
            if (!parms.paused) { Sequence s = new Sequence(); s.Insert(0f, t); s.Play(); t.solo = s; }
            return t;
        }
    }

    public class TweenParms
    {
        internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal AnimationCurve curve;
        internal bool paused;

        public TweenParms Prop(string name, object value, bool relative = false) { props.Add((name, value, relative)); return this; }
        public TweenParms Ease(EaseType type) { ease = type; curve = null; return this; }
        public TweenParms Ease(AnimationCurve c) { curve = c; return this; }
        public TweenParms Pause() { paused = true; return this; }
    }

    public class SequenceParms
    {
        internal int loops = 1;
        public SequenceParms Loops(int count) { loops = count; return this; }   // -1: for ever
    }

    public class Tweener
    {
        class Prop { public MemberInfo member; public object end, start; public bool relative; }

        internal readonly object target;
        internal readonly float duration;
        internal Sequence solo;   // its own sequence while it plays alone
        readonly EaseType ease;
        readonly AnimationCurve curve;
        readonly List<Prop> props = new List<Prop>();

        internal Tweener(object target, float duration, TweenParms p)
        {
            this.target = target; this.duration = duration; ease = p.ease; curve = p.curve;
            Type type = target.GetType();
            foreach (var (name, value, relative) in p.props)
            {
                MemberInfo m = (MemberInfo)type.GetProperty(name) ?? type.GetField(name);
                if (m == null) throw new ArgumentException("HOTween: " + type.Name + " has no " + name);
                props.Add(new Prop { member = m, end = value, relative = relative });
            }
        }

        bool Gone { get { return target is UnityEngine.Object o && o == null; } }
        object Get(MemberInfo m) { return m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target); }
        void Set(MemberInfo m, object v) { if (m is PropertyInfo p) p.SetValue(target, v); else ((FieldInfo)m).SetValue(target, v); }

        // Reads and returns the start values.
        internal object[] Begin()
        {
            object[] starts = new object[props.Count];
            for (int i = 0; i < props.Count && !Gone; i++) starts[i] = props[i].start = Get(props[i].member);
            return starts;
        }

        internal void Restore(object[] starts)
        {
            for (int i = 0; i < props.Count && !Gone; i++) Set(props[i].member, starts[i]);
        }

        // Sets the values at fraction t (0..1).
        internal void Apply(float t)
        {
            if (Gone) return;
            float e = curve != null ? curve.Evaluate(t)
                : ease == EaseType.EaseInOutQuad ? (t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t))
                : ease == EaseType.EaseInOutSine ? (1f - (float)Math.Cos(Math.PI * t)) / 2f
                : 1f - (1f - t) * (1f - t);
            foreach (Prop p in props) Set(p.member, Lerp(p.start, p.end, p.relative, e));
        }

        static object Lerp(object start, object end, bool rel, float e)
        {
            if (start is float f) { float b = Convert.ToSingle(end) + (rel ? f : 0f); return f + (b - f) * e; }
            if (start is Vector3 v) { Vector3 b = rel ? v + (Vector3)end : (Vector3)end; return v + (b - v) * e; }
            if (start is Color c)
            {
                Color b = (Color)end;
                if (rel) b = new Color(c.r + b.r, c.g + b.g, c.b + b.b, c.a + b.a);
                return new Color(c.r + (b.r - c.r) * e, c.g + (b.g - c.g) * e, c.b + (b.b - c.b) * e, c.a + (b.a - c.a) * e);
            }
            // Only float, Vector3, Color and Quaternion values are tweened here. Any other type,
            // such as an int or a Vector2 that HOTween can tween, reaches this cast and throws
            // InvalidCastException on the first step.
            Quaternion q = (Quaternion)start;
            if (end is Quaternion qe) return Quaternion.Slerp(q, rel ? q * qe : qe, e);
            // A Vector3 for a Quaternion is Euler angles; an absolute one is reached the short way round.
            Vector3 a = q.eulerAngles, eu = (Vector3)end, to = rel ? a + eu : eu;
            if (!rel) a = new Vector3(Near(a.x, to.x), Near(a.y, to.y), Near(a.z, to.z));
            return Quaternion.Euler(a + (to - a) * e);
        }

        static float Near(float a, float b) { while (a - b > 180f) a -= 360f; while (b - a > 180f) a += 360f; return a; }
    }

    // Made paused. A tween in it reads its start values when the sequence reaches it.
    public class Sequence
    {
        class Item { public float at; public Tweener tween; public bool started, finished; public object[] origin; }

        public bool autoKillOnComplete = true;
        readonly List<Item> items = new List<Item>();
        readonly int loops;
        internal readonly UpdateType updateType = HOTween.defUpdateType;
        float duration, time;
        int loopsDone;
        bool killed;

        public Sequence() : this(new SequenceParms()) { }
        public Sequence(SequenceParms parms) { loops = parms.loops; }

        public void Insert(float time, Tweener tween)
        {
            if (tween.solo != null) { tween.solo.Kill(); tween.solo = null; }
            int i = items.Count;
            while (i > 0 && items[i - 1].at > time) i--;
            items.Insert(i, new Item { at = time, tween = tween });
            duration = Math.Max(duration, time + tween.duration);
        }
        public void Append(Tweener tween) { Insert(duration, tween); }
        public void AppendInterval(float interval) { duration += interval; }

        public void Play()
        {
            List<Sequence> list = TweenDriver.Get().sequences;
            if (!killed && !list.Contains(this)) list.Add(this);
        }
        public void Pause() { if (TweenDriver.Current != null) TweenDriver.Current.sequences.Remove(this); }
        public void Restart() { Rewind(); Play(); }
        public void Kill() { killed = true; Pause(); }

        // Puts back the values its tweens had when this run started, and stops.
        public void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].origin != null) { items[i].tween.Restore(items[i].origin); items[i].origin = null; }
            foreach (Item it in items) it.started = it.finished = false;
            time = 0f; loopsDone = 0;
            Pause();
        }

        // False once finished.
        internal bool Step(float dt)
        {
            for (time += dt; ; time -= duration)
            {
                foreach (Item it in items)
                {
                    if (time < it.at || it.finished) continue;
                    if (!it.started) { object[] s = it.tween.Begin(); it.origin = it.origin ?? s; it.started = true; }
                    float t = it.tween.duration > 0f ? Math.Min(1f, (time - it.at) / it.tween.duration) : 1f;
                    it.finished = t >= 1f;
                    it.tween.Apply(t);
                }
                if (time < duration) return true;
                if ((loops >= 0 && ++loopsDone >= loops) || duration <= 0f) { killed |= autoKillOnComplete; return false; }
                foreach (Item it in items) it.started = it.finished = false;
            }
        }
    }
}

namespace Holoville.HOTween.Core
{
    // The hidden driver object, kept across loads; made again after the engine destroyed it.
    public class TweenDriver : MonoBehaviour
    {
        internal static TweenDriver Current;
        internal readonly List<Sequence> sequences = new List<Sequence>();

        internal static TweenDriver Get()
        {
            if (Current == null)
            {
                GameObject go = new GameObject("HOTween");
                DontDestroyOnLoad(go);
                Current = go.AddComponent<TweenDriver>();
            }
            return Current;
        }

        void Update()
        {
            foreach (Sequence s in sequences.ToArray())
                if (sequences.Contains(s) && !s.Step(s.updateType == UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime))
                    sequences.Remove(s);
        }
    }
}
