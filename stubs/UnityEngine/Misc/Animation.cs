// Stand-in for the engine's legacy Animation component (with AnimationState and WrapMode). Nothing is
// animated: a state plays for its clip's length (1 second unless the clip says otherwise) divided by its
// speed, so isPlaying ends; looping states play until stopped. States come from AddClip (the host adds
// those its objects have); as in the engine, a name without a state reads as null and does not play. A clip's
// events (AnimationClip.AddEvent) send their message to this object as a playing state passes their time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Loop = 2 }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        internal bool playing;

        public float length { get { return clip.length; } }

        public static implicit operator bool(AnimationState state) { return (object)state != null; }
    }

    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();

        public WrapMode wrapMode;

        public AnimationState this[string name] { get { return Find(name); } }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states)
                    if (s.playing)
                        return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            return s != null && s.playing;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.clip : null;
        }

        AnimationState Find(string name) { return states.Find(s => s.name == name); }

        // Stops the other states; a state already playing goes on without rewinding.
        public bool Play(string animation)
        {
            AnimationState state = Find(animation);
            if (state == null)
                return false;
            foreach (AnimationState s in states)
                if (s != state)
                    Stop(s);
            if (!state.playing)
            {
                state.time = 0f;
                state.playing = true;
            }
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

        static void Stop(AnimationState s)
        {
            s.playing = false;
            s.time = 0f;
        }

        internal override void EngineUpdate()
        {
            foreach (AnimationState s in states)
            {
                if (!s.playing)
                    continue;
                float from = s.time;
                s.time += Time.deltaTime * s.speed;
                WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                bool loops = mode == WrapMode.Loop;
                foreach (AnimationEvent e in s.clip.events.ToArray())
                {
                    // the first pass of the event's time at or after from (later loops only when the state loops)
                    float loop = Mathf.Max(0f, (float)System.Math.Ceiling((from - e.time) / s.length));
                    if ((loops || loop == 0f) && e.time + loop * s.length < s.time)
                        gameObject.SendMessage(e.functionName);
                }
                if (!loops && s.time >= s.length)
                    Stop(s);
            }
        }
    }
}
