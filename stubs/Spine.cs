// Stand-in for Spine's runtime (namespaces Spine and Spine.Unity). The skeleton art is missing: a skeleton
// is a placeholder that has every slot asked for, and each animation lasts AnimationEnd seconds.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Slot
    {
        public float R = 1, G = 1, B = 1, A = 1;
    }

    public class Skeleton
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public string SkinName;

        public Slot FindSlot(string name)
        {
            Slot slot;
            if (!slots.TryGetValue(name, out slot)) slots[name] = slot = new Slot();
            return slot;
        }
        /// <summary>
        /// Any skin name is accepted and only stored here, unlike Spine, which throws when the
        /// skeleton has no skin of that name.
        /// </summary>
        public void SetSkin(string name) { SkinName = name; }
        public void SetToSetupPose() { SetSlotsToSetupPose(); }
        public void SetSlotsToSetupPose()
        {
            foreach (Slot s in slots.Values) s.R = s.G = s.B = s.A = 1f;
        }
    }

    public class TrackEntry
    {
        public string AnimationName;
        public bool Loop;
        public float TrackTime;
        public float AnimationEnd { get { return 0.5f; } }
        public float AnimationTime { get { return Loop ? TrackTime % AnimationEnd : System.Math.Min(TrackTime, AnimationEnd); } }
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        /// <summary>
        /// Any animation name is accepted here, unlike Spine, which throws when the skeleton data
        /// has no animation of that name.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return tracks[trackIndex] = new TrackEntry { AnimationName = animationName, Loop = loop };
        }
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }
        public void ClearTrack(int trackIndex) { tracks.Remove(trackIndex); }
        internal void Update(float delta)
        {
            foreach (TrackEntry t in tracks.Values) t.TrackTime += delta;
        }
    }
}

namespace Spine.Unity
{
    public static class SkeletonExtensions
    {
        public static void SetColor(this Slot slot, Color color)
        {
            slot.R = color.r;
            slot.G = color.g;
            slot.B = color.b;
            slot.A = color.a;
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1f;
        Skeleton skeleton;
        Spine.AnimationState animationState;

        public Skeleton Skeleton { get { return skeleton ?? (skeleton = new Skeleton()); } }
        public Spine.AnimationState AnimationState { get { return animationState ?? (animationState = new Spine.AnimationState()); } }
        public Spine.AnimationState state { get { return AnimationState; } }

        public string AnimationName
        {
            get { TrackEntry t = AnimationState.GetCurrent(0); return t == null ? null : t.AnimationName; }
            set
            {
                if (string.IsNullOrEmpty(value)) AnimationState.ClearTrack(0);
                else AnimationState.SetAnimation(0, value, true);
            }
        }

        protected virtual void Update() { AnimationState.Update(Time.deltaTime * timeScale); }
    }

    public class SkeletonGraphic : SkeletonAnimation { }
}
