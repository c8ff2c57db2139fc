using Spine.Unity;
using UnityEngine;

/// <summary>
/// Spine portrait of a dialogue speaker: expressions loop on track 0, talking loops on track 1, and
/// the portrait of the speaker not talking is dimmed.
/// </summary>
public class DialoguePortraitAnimation : MonoBehaviour
{
    /// <summary>
    /// The speaker the portrait is set up for and the expression it shows.
    /// </summary>
    public struct ActorInfo
    {
        public string actor;
        public string expression;
    }

    private const int TrackTalk = 1;

    [SerializeField] private SkeletonAnimation _skeleton;
    [SerializeField] private string _talkAnimName = "talk";
    [SerializeField] private float _dimmedColor = 0.5f;

    private ActorInfo _currentActor;

    public ActorInfo CurrentActor => _currentActor;

    /// <summary>
    /// Forgets the speaker, so the next line sets the skeleton up again.
    /// </summary>
    public void ResetActor()
    {
        _currentActor = default;
    }

    /// <summary>
    /// Player lines are keyed by actor name and the others by sprite name, as the popup compares
    /// them.
    /// </summary>
    public void InitSkeletonData(DialogueManager.NodeData data, SkeletonDataAsset dataAsset)
    {
        _skeleton.skeletonDataAsset = dataAsset;
        _skeleton.Initialize(true);
        SetExpression(data.expressions[data.commentIndex], data.isPlayer ? data.actor : data.sprite);
    }

    public void SetExpression(string expression, string actor)
    {
        _currentActor.actor = actor;
        _currentActor.expression = expression;
        _skeleton.AnimationState?.SetAnimation(0, expression, true);
    }

    public void SetStateDimmed(bool isDimmed)
    {
        var skeleton = _skeleton.Skeleton;
        if (skeleton == null)
            return;

        float color = isDimmed ? _dimmedColor : 1f;
        skeleton.R = color;
        skeleton.G = color;
        skeleton.B = color;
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
