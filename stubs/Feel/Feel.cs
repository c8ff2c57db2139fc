// Plain stand-in for Feel (MoreMountains.Feedbacks, MoreMountains.FeedbacksForThirdParty): not the library itself.
using UnityEngine;
using UnityEngine.Rendering;

namespace MoreMountains.Feedbacks
{
    /// <summary>A list of feedbacks played as one. Playing waits InitialDelay, then runs for TotalDuration (the length
    /// of its feedbacks, 0 for none) while the object is active, then stops (IsPlaying false again). The
    /// feedbacks' own effects (shakes, flashes) have nothing to show here.</summary>
    public class MMFeedbacks : MonoBehaviour
    {
        public float InitialDelay;
        public virtual float TotalDuration { get; set; }
        public bool IsPlaying { get; protected set; }
        float elapsed;

        public virtual void PlayFeedbacks()
        {
            elapsed = 0f;
            IsPlaying = true;
        }

        void Update()
        {
            if (!IsPlaying) return;
            elapsed += Time.deltaTime;
            if (elapsed >= InitialDelay + TotalDuration) IsPlaying = false;
        }
    }

    public class MMF_Player : MMFeedbacks
    {
        /// <summary>Puts the feedbacks' targets back as they were before playing: stops any play in progress.</summary>
        public virtual void RestoreInitialValues() { IsPlaying = false; }
    }
}

namespace MoreMountains.FeedbacksForThirdParty
{
    /// <summary>Blends a post-processing Volume's weight (the one on this object unless TargetVolume is set) from
    /// InitialWeight to FinalWeight over BlendDuration seconds (Blend) or back (BlendBack), frame by frame.</summary>
    public class MMGlobalPostProcessingVolumeAutoBlend_URP : MonoBehaviour
    {
        public Volume TargetVolume;
        public float BlendDuration = 1f;
        public float InitialWeight = 0f;
        public float FinalWeight = 1f;
        float from, to, elapsed;
        bool blending;

        Volume Target => TargetVolume != null ? TargetVolume : (TargetVolume = GetComponent<Volume>());

        public virtual void Blend() { Begin(InitialWeight, FinalWeight); }
        public virtual void BlendBack() { Begin(FinalWeight, InitialWeight); }
        public virtual void StopBlending() { blending = false; }

        void Begin(float from, float to)
        {
            this.from = from; this.to = to; elapsed = 0f; blending = true;
            if (Target != null) Target.weight = from;
        }

        void Update()
        {
            if (!blending) return;
            elapsed += Time.deltaTime;
            float t = BlendDuration <= 0f ? 1f : Mathf.Clamp01(elapsed / BlendDuration);
            if (Target != null) Target.weight = Mathf.Lerp(from, to, t);
            if (t >= 1f) blending = false;
        }
    }
}
