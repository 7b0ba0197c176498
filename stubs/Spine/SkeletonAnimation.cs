// Stand-in for the Spine animation runtime. Art is blank: any animation name plays, lasting animationDuration (zero unless prefab data gives one); each start prints an [anim] line.
using System.Collections.Generic;
using Spine;
using UnityEngine;

namespace Spine
{
    public class AnimationInfo
    {
        public string Name;
    }

    public class SkeletonData
    {
        public List<AnimationInfo> Animations = new List<AnimationInfo>();

        public AnimationInfo FindAnimation(string name) { return Animations.Find(a => a.Name == name); }
    }

    public class Skeleton
    {
        public SkeletonData Data = new SkeletonData();
    }

    public class TrackEntry
    {
        public delegate void TrackEntryDelegate(TrackEntry entry);

        public event TrackEntryDelegate Complete;

        public string Name;
        public bool Loop;
        internal float time;
        internal int loopCount;
        internal bool completed;

        internal void RaiseComplete() { if (Complete != null) Complete(this); }
    }

    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event CompleteDelegate Complete;

        internal readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
        internal SkeletonAnimation owner;
        private readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();
        internal float duration;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Queue(trackIndex).Clear();
            return Start(trackIndex, new TrackEntry { Name = animationName, Loop = loop });
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { Name = animationName, Loop = loop, time = -delay };
            if (current.TryGetValue(trackIndex, out var playing) && !(playing.completed && Queue(trackIndex).Count == 0)) Queue(trackIndex).Enqueue(entry);
            else Start(trackIndex, entry);
            return entry;
        }

        /// The entry takes the track, and the screen shows it: "[anim] <holder> <animation>", the holder being the object
        /// that holds the skeleton (a blank prefab puts it in a child named after its field); a blank name shows nothing.
        private TrackEntry Start(int trackIndex, TrackEntry entry)
        {
            var holder = owner.transform.parent != null ? owner.transform.parent : owner.transform;
            if (!string.IsNullOrEmpty(entry.Name)) Debug.Log("[anim] " + holder.name + " " + entry.Name);
            return current[trackIndex] = entry;
        }

        private Queue<TrackEntry> Queue(int trackIndex)
        {
            if (!queued.TryGetValue(trackIndex, out var q)) queued[trackIndex] = q = new Queue<TrackEntry>();
            return q;
        }

        /// An entry completes once its time reaches the duration; then the next queued entry takes over, or a loop starts again.
        internal void Update(float dt)
        {
            foreach (var pair in new List<KeyValuePair<int, TrackEntry>>(current))
            {
                var entry = pair.Value;
                if (entry.completed) continue;
                entry.time += dt;
                if (entry.time < duration) continue;
                entry.loopCount++;
                entry.completed = !entry.Loop;
                entry.time = 0;
                entry.RaiseComplete();
                if (Complete != null) Complete(this, pair.Key, entry.loopCount);
                if (Queue(pair.Key).Count > 0 && current[pair.Key] == entry) Start(pair.Key, Queue(pair.Key).Dequeue());
            }
        }
    }
}

namespace Spine.Unity
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SpineAnimation : System.Attribute { }
}

namespace Spine.Unity.Modules
{
    public class SkeletonRenderSeparator : MonoBehaviour { }
}

public class SkeletonAnimation : MonoBehaviour
{
    public float timeScale = 1;
    public float animationDuration;
    public List<string> animationNames = new List<string>();
    [SerializeField] private string _animationName;
    public bool loop;

    public Spine.AnimationState state = new Spine.AnimationState();
    public Skeleton skeleton = new Skeleton();

    public SkeletonAnimation() { state.owner = this; }

    public Spine.AnimationState AnimationState { get { return state; } }

    public string AnimationName
    {
        get { return state.current.TryGetValue(0, out var entry) ? entry.Name : null; }
    }

    private void Awake()
    {
        animationNames.ForEach(n => skeleton.Data.Animations.Add(new AnimationInfo { Name = n }));
        // The animation set in the inspector starts with the skeleton.
        if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
    }

    private void Update()
    {
        state.duration = animationDuration;
        state.Update(Time.deltaTime * timeScale);
    }
}

/// Stand-in for the maker's Spine helpers.
public static class SkeletonAnimationExtensions
{
    /// resetPose puts the skeleton back in its setup pose first; blank art has none.
    public static TrackEntry PlayAnimation(this SkeletonAnimation spine, int trackIndex, string animationName, bool loop = false, bool resetPose = false)
    {
        return spine.state.SetAnimation(trackIndex, animationName, loop);
    }

    public static TrackEntry AddAnimationInQueue(this SkeletonAnimation spine, int trackIndex, string animationName, bool loop = false)
    {
        return spine.state.AddAnimation(trackIndex, animationName, loop, 0f);
    }
}
