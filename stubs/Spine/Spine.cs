// Stands in for the Spine runtime (namespace Spine): skeleton data listing animation names and
// durations, and an AnimationState of tracks with queued entries and Complete events. Nothing is
// posed or drawn; only the timing of the animations is kept.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>An animation of the skeleton: only its name and length are kept.</summary>
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; }
    }

    /// <summary>The animations a skeleton has.</summary>
    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName", "animationName cannot be null.");
            }
            return Animations.Find(a => a.Name == animationName);
        }
    }

    /// <summary>One animation placed on a track.</summary>
    public class TrackEntry
    {
        internal TrackEntry next;
        internal TrackEntry mixingFrom;
        internal float trackEnd = float.MaxValue;
        internal int completedLoops;

        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        /// <summary>Seconds after the start of the previous entry at which this queued entry starts.</summary>
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float MixDuration { get; set; }
        public TrackEntry Next => next;

        /// <summary>Raised each time the animation reaches its end (every loop when looping).</summary>
        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnComplete()
        {
            Complete?.Invoke(this);
        }

        public override string ToString()
        {
            return Animation == null ? "<none>" : Animation.Name;
        }
    }

    /// <summary>Tracks of entries advanced by Update; an entry waits its Delay before replacing the current one.</summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private static readonly Animation EmptyAnimation = new Animation("<empty>", 0);
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, Find(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            Expand(trackIndex);
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// Queues an animation after the last entry of the track. A delay of 0 or less is counted
        /// from the end of the last entry (its current loop when looping) minus the mix duration.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddEntry(trackIndex, NewEntry(trackIndex, Find(animationName), loop), delay);
        }

        /// <summary>Mixes the track out to the setup pose over mixDuration, then empties it.</summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            TrackEntry entry = SetAnimation(trackIndex, EmptyAnimation, false);
            entry.MixDuration = mixDuration;
            entry.trackEnd = mixDuration;
            return entry;
        }

        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
        {
            TrackEntry entry = NewEntry(trackIndex, EmptyAnimation, false);
            entry.MixDuration = mixDuration;
            entry.trackEnd = mixDuration;
            return AddEntry(trackIndex, entry, delay);
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count)
            {
                tracks[trackIndex] = null;
            }
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }

        /// <summary>The current animation of each track, as "0:Idle 1:Smile".</summary>
        public override string ToString()
        {
            var current = new List<string>();
            for (int i = 0; i < tracks.Count; i++)
            {
                current.Add(i + ":" + (tracks[i]?.ToString() ?? "<none>"));
            }
            return string.Join(" ", current);
        }

        /// <summary>Moves every track on by delta seconds, raising Complete and starting queued entries.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                {
                    continue;
                }
                TrackEntry from = current.mixingFrom;
                if (from != null)
                {
                    // The entry mixed out goes on playing (and completing) until the mix is over.
                    Advance(from, delta, current);
                    if (current.TrackTime + delta >= current.MixDuration)
                    {
                        current.mixingFrom = null;
                    }
                }
                Advance(current, delta, current);
                if (tracks[i] != current)
                {
                    continue;
                }
                TrackEntry next = current.next;
                if (next != null && current.TrackTime >= next.Delay)
                {
                    next.TrackTime = current.TrackTime - next.Delay;
                    next.mixingFrom = next.MixDuration > 0 ? current : null;
                    tracks[i] = next;
                }
                else if (current.TrackTime >= current.trackEnd)
                {
                    tracks[i] = null;
                }
            }
        }

        private void Advance(TrackEntry entry, float delta, TrackEntry owner)
        {
            entry.TrackTime += delta;
            float duration = entry.Animation.Duration;
            if (entry.Animation == EmptyAnimation)
            {
                return;
            }
            int loops = duration <= 0 ? 1 : (int)Math.Floor(entry.TrackTime / duration);
            if (!entry.Loop || duration <= 0)
            {
                loops = Math.Min(loops, 1);
            }
            // A Complete handler that sets another animation on the track stops the rest.
            while (entry.completedLoops < loops && tracks[entry.TrackIndex] == owner)
            {
                entry.completedLoops++;
                entry.OnComplete();
            }
        }

        private TrackEntry AddEntry(int trackIndex, TrackEntry entry, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                Expand(trackIndex);
                tracks[trackIndex] = entry;
                entry.Delay = 0;
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            if (delay <= 0)
            {
                float complete = last.Animation.Duration;
                if (last.Loop && complete > 0)
                {
                    complete *= Math.Max(1, (float)Math.Ceiling(last.TrackTime / complete));
                }
                delay = Math.Max(delay + complete - entry.MixDuration, 0);
            }
            entry.Delay = delay;
            last.next = entry;
            return entry;
        }

        private TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            return new TrackEntry { Animation = animation, TrackIndex = trackIndex, Loop = loop };
        }

        private Animation Find(string animationName)
        {
            Animation animation = Data.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }
            return animation;
        }

        private void Expand(int trackIndex)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
        }
    }
}
