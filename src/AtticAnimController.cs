using Spine.Unity;
using UnityEngine;

/// <summary>
/// Spine animation of an attic character or object: one looping animation per state on track 0
/// (0 idle, 1 walk) and the talk animation on track 1.
/// </summary>
public class AtticAnimController : MonoBehaviour
{
    private const int TrackTalk = 1;

    [SerializeField] private SkeletonAnimation _skeleton;
    [SerializeField] private string[] _stateAnimNames = { "idle", "walk" };
    [SerializeField] private string _talkAnimName = "talk";

    /// <summary>
    /// A state without an animation name is ignored.
    /// </summary>
    public void SetState(int state)
    {
        if (state < 0 || state >= _stateAnimNames.Length)
            return;

        _skeleton.AnimationState?.SetAnimation(0, _stateAnimNames[state], true);
    }

    public void PlayAnimationTalk()
    {
        _skeleton.AnimationState?.SetAnimation(TrackTalk, _talkAnimName, true);
    }

    public void StopAnimationTalk()
    {
        _skeleton.AnimationState?.ClearTrack(TrackTalk);
    }
}
