// Plain stand-in for the Spine runtime's Unity side (Spine.Unity: SkeletonDataAsset, SkeletonAnimation): not the runtime itself.
using System;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>A skeleton asset. A blank one (no exported data here) holds blank <see cref="SkeletonData"/> named
    /// after the asset, which finds any animation or skin by name.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        [NonSerialized] SkeletonData skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return skeletonData ??= new SkeletonData(name);
        }
    }

    /// <summary>Holds a <see cref="Skeleton"/> built from <see cref="skeletonDataAsset"/> (built on first use, or again
    /// by Initialize(true) or when the asset changes).</summary>
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";
        public SpriteMaskInteraction maskInteraction = SpriteMaskInteraction.None;
        [NonSerialized] Skeleton _skeleton;
        [NonSerialized] SkeletonDataAsset builtFrom;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public bool valid => _skeleton != null && builtFrom == skeletonDataAsset;
        public Skeleton skeleton { get { Initialize(false); return _skeleton; } set { _skeleton = value; } }
        public Skeleton Skeleton => skeleton;

        public virtual void Awake() { Initialize(false); }

        public virtual void ClearState() { _skeleton = null; builtFrom = null; }

        public virtual void Initialize(bool overwrite, bool quiet = false)
        {
            if (valid && !overwrite) return;
            ClearState();
            if (skeletonDataAsset == null) return;
            SkeletonData data = skeletonDataAsset.GetSkeletonData(quiet);
            if (data == null) return;
            builtFrom = skeletonDataAsset;
            _skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") _skeleton.SetSkin(initialSkinName);
        }
    }

    /// <summary>A skeleton with an <see cref="AnimationState"/> that advances every frame by Time.deltaTime times
    /// <see cref="timeScale"/> while the component is active and enabled.</summary>
    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        public bool loop;
        [SerializeField] protected string _animationName;
        [NonSerialized] Spine.AnimationState _state;

        public Spine.AnimationState state { get { Initialize(false); return _state; } }
        public Spine.AnimationState AnimationState => state;

        /// <summary>Setting it plays that animation on track 0 (looping if <see cref="loop"/>); empty clears track 0.</summary>
        public string AnimationName
        {
            get
            {
                if (!valid) return _animationName;
                TrackEntry entry = _state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                Initialize(false);
                if (_animationName == value && valid)
                {
                    TrackEntry entry = _state.GetCurrent(0);
                    if (entry != null && entry.Loop == loop) return;
                }
                _animationName = value;
                if (!valid) return;
                if (string.IsNullOrEmpty(value)) _state.ClearTrack(0);
                else
                {
                    Animation animation = skeleton.Data.FindAnimation(value);
                    if (animation != null) _state.SetAnimation(0, animation, loop);
                }
            }
        }

        public override void ClearState() { base.ClearState(); _state = null; }

        public override void Initialize(bool overwrite, bool quiet = false)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite, quiet);
            if (!valid) return;
            _state = new Spine.AnimationState(skeleton.Data);
            if (!string.IsNullOrEmpty(_animationName))
            {
                Animation animation = skeleton.Data.FindAnimation(_animationName);
                if (animation != null) _state.SetAnimation(0, animation, loop);
            }
        }

        void Update() { Update(Time.deltaTime); }

        /// <summary>Advances the animation state by deltaTime (scaled by <see cref="timeScale"/>).</summary>
        public virtual void Update(float deltaTime)
        {
            if (!valid) return;
            _state.Update(deltaTime * timeScale);
        }
    }
}
