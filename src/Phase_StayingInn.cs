/*
 * Runs a stay phase: on entry, if characters are staying, it starts the inn's facility-use display
 * and waits for its completion callback; otherwise it can end at once. CheckEndPhase polls the
 * flag that the callback sets.
 */
using System.Collections.Generic;

public class Phase_StayingInn : Phase
{
    public override PhaseType Type => PhaseType.StayingInn;

    List<CharacterInStage> _characters;

    bool _chkEndPhase;

    protected override void OnEnter()
    {
        if (CharacterManager.Instance.HasStayingCharacters == true)
        {
            // The flag is cleared before the call, so the phase stays open until the completion
            // callback sets it again.
            _chkEndPhase = false;
            InnManagerOnStage.Instance.ShowUsingFacilitiesAndReflectUsingInfo(() =>
            {
                _chkEndPhase = true;
            });
        }
        else
        {
            _chkEndPhase = true;
        }
    }

    protected override void OnQuit()
    {
    }

    protected override void OnExecute()
    {
    }

    public override bool CheckEndPhase()
    {
        return _chkEndPhase;
    }
}
