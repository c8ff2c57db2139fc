// Plain stand-in for the Spine runtime (Spine: skeleton data, skeleton, animation state): not the runtime itself.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>A named animation of a given length in seconds.</summary>
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; set; }
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public override string ToString() => Name;
    }

    public class Skin
    {
        public string Name { get; }
        public Skin(string name) { Name = name; }
        public override string ToString() => Name;
    }

    /// <summary>Setup data of a skeleton. Blank data (no animations or no skins listed) finds any name asked
    /// for: animations get <see cref="DefaultAnimationDuration"/>.</summary>
    public class SkeletonData
    {
        public static float DefaultAnimationDuration = 1f;
        public string Name { get; set; }
        public float X, Y, Width, Height;
        public List<Animation> Animations { get; } = new List<Animation>();
        public List<Skin> Skins { get; } = new List<Skin>();
        public Skin DefaultSkin { get; set; }
        readonly Dictionary<string, Animation> madeAnimations = new Dictionary<string, Animation>();
        readonly Dictionary<string, Skin> madeSkins = new Dictionary<string, Skin>();

        public SkeletonData(string name = "") { Name = name; DefaultSkin = new Skin("default"); }

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName));
            foreach (var a in Animations) if (a.Name == animationName) return a;
            if (Animations.Count > 0) return null;
            if (!madeAnimations.TryGetValue(animationName, out var made))
                madeAnimations[animationName] = made = new Animation(animationName, DefaultAnimationDuration);
            return made;
        }

        public Skin FindSkin(string skinName)
        {
            if (skinName == null) throw new ArgumentNullException(nameof(skinName));
            if (DefaultSkin != null && DefaultSkin.Name == skinName) return DefaultSkin;
            foreach (var s in Skins) if (s.Name == skinName) return s;
            if (Skins.Count > 0) return null;
            if (!madeSkins.TryGetValue(skinName, out var made)) madeSkins[skinName] = made = new Skin(skinName);
            return made;
        }
    }

    /// <summary>A posed instance of skeleton data: skin, flip/scale and tint are kept.</summary>
    public class Skeleton
    {
        public SkeletonData Data { get; }
        public Skin Skin { get; set; }
        public float ScaleX = 1f, ScaleY = 1f, X, Y;
        public float R = 1f, G = 1f, B = 1f, A = 1f;

        public Skeleton(SkeletonData data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
            Skin = data.DefaultSkin;
        }

        public void SetSkin(string skinName)
        {
            Skin skin = Data.FindSkin(skinName);
            if (skin == null) throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
            Skin = skin;
        }

        /// <summary>Bounds of the skeleton's setup box (the data's X, Y, Width, Height), flipped and scaled.</summary>
        public void GetBounds(out float x, out float y, out float width, out float height, ref float[] vertexBuffer)
        {
            vertexBuffer ??= new float[8];
            float x0 = X + Data.X * ScaleX, x1 = X + (Data.X + Data.Width) * ScaleX;
            float y0 = Y + Data.Y * ScaleY, y1 = Y + (Data.Y + Data.Height) * ScaleY;
            x = Math.Min(x0, x1); y = Math.Min(y0, y1);
            width = Math.Abs(x1 - x0); height = Math.Abs(y1 - y0);
            vertexBuffer[0] = x; vertexBuffer[1] = y; vertexBuffer[2] = x + width; vertexBuffer[3] = y;
            vertexBuffer[4] = x + width; vertexBuffer[5] = y + height; vertexBuffer[6] = x; vertexBuffer[7] = y + height;
        }
    }

    /// <summary>One animation playing (or queued) on a track.</summary>
    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        /// <summary>Kept only: entries switch at once, without a crossfade.</summary>
        public float MixDuration { get; set; }
        public TrackEntry Next { get; internal set; }
        /// <summary>True once the animation has played through at least once.</summary>
        public bool IsComplete => TrackTime >= Animation.Duration;
        internal bool started, ended;
        internal int completions;

        public event AnimationState.TrackEntryDelegate Start, End, Complete;
        internal void OnStart() { started = true; Start?.Invoke(this); }
        internal void OnEnd() { if (ended) return; ended = true; End?.Invoke(this); }
        internal void OnComplete() { completions++; Complete?.Invoke(this); }
        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    /// <summary>Plays animations on tracks over time: <see cref="Update"/> advances them (SkeletonAnimation calls it
    /// every frame), raising Start when an entry begins, Complete each time it runs through (each loop when
    /// looping) and End when it is replaced or cleared. No mixing: a new entry replaces the old at once.</summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public float TimeScale { get; set; } = 1f;

        public AnimationState(SkeletonData data) { this.data = data ?? throw new ArgumentNullException(nameof(data)); }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        Animation Find(string animationName) =>
            data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, Find(animationName), loop);

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            var entry = new TrackEntry { Animation = animation, Loop = loop, TrackIndex = trackIndex };
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public void ClearTracks() { for (int i = 0; i < tracks.Count; i++) ClearTrack(i); }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            current.OnEnd();
        }

        void SetCurrent(int index, TrackEntry entry)
        {
            while (tracks.Count <= index) tracks.Add(null);
            TrackEntry old = tracks[index];
            tracks[index] = entry;
            old?.OnEnd();
        }

        /// <summary>Advances every track by delta seconds (times the state's and each entry's time scale).</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++) UpdateTrack(i, delta);
        }

        void UpdateTrack(int i, float delta)
        {
            TrackEntry entry = tracks[i];
            if (entry == null) return;
            float d = delta * entry.TimeScale;
            if (entry.Delay > 0)
            {
                entry.Delay -= d;
                if (entry.Delay > 0) return;
                d = -entry.Delay;
                entry.Delay = 0;
            }
            if (!entry.started) { entry.OnStart(); if (tracks[i] != entry) return; }
            entry.TrackTime += d;
            float duration = entry.Animation.Duration;
            int due = entry.TrackTime < duration ? 0 : !entry.Loop || duration <= 0 ? 1 : (int)(entry.TrackTime / duration);
            while (entry.completions < due)
            {
                entry.OnComplete();
                if (tracks[i] != entry) return;
            }
            TrackEntry next = entry.Next;
            if (next == null || entry.TrackTime < next.Delay) return;
            // The queued entry takes over, and the time past its start carries into it.
            float over = entry.TrackTime - next.Delay;
            next.Delay = 0;
            SetCurrent(i, next);
            if (tracks[i] == next && entry.TimeScale > 0) UpdateTrack(i, over / entry.TimeScale);
        }
    }
}
