/// <summary>
/// Success states 2-4 and fail states 6-8 sit on either side of SECRET at 5.
/// </summary>
public enum UIMgState
{
    HIDE            = 0,   // 숨김 (성격 개연성 안 맞음)
    ALWAYS          = 1,   // 성격 개연성 >= 100%
    SUCCESSED       = 2,   // 성공함 (달성 했음)
    SUCCESS_SOON    = 3,   // 성공 임박
    SUCCESS_ING     = 4,   // 성공 진행
    SECRET          = 5,   // 비밀
    FAIL_ING        = 6,   // 실패 진행
    FAIL_SOON       = 7,   // 실패 임박
    FAILED          = 8,   // 실패함 (실패 했음)
}
