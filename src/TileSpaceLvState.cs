/// <summary>
/// The tens digit is the level: value / 10 gives 0 for NOT_OPEN, 1 for 13, 2 for 20 and 4 for 43.
/// </summary>
public enum TileSpaceLvState
{
    NOT_OPEN = 0,  //  LV0.보유하지 않음
    LV1_OPEN = 11,  // LV1.보유하고 있지만 비활성화
    LV1_GET = 12,   // LV1.보유하고 있음 (활성 / 아이템 추가 가능 / Lv2 업에 필요한 아이템 없음)
    LV1_FIX = 13,   // LV1.보유(변경불가)
    LV2_OPEN = 21,  // LV2.보유하고 있지만 비활성화
    LV2_GET = 22,   // LV2.보유하고 있음 (활성 / 아이템 추가 가능 / Lv3 업에 필요한 아이템 없음)
    LV2_FIX = 20,   // LV2.보유(변경불가) 
    LV3_OPEN = 31,  // LV3.보유하고 있지만 비활성화
    LV3_GET = 32,   // LV3.보유하고 있음 (활성 / 아이템 추가 가능 / Lv4 업에 필요한 아이템 없음)
    LV3_FIX = 30,    // LV3. 보유(변경불가
    LV4_OPEN = 41,  // LV4.보유하고 있지만 비활성화
    LV4_GET = 42,   // LV4.보유하고 있음 (활성 / 아이템 추가 가능 / Lv5 업에 필요한 아이템 없음)
    LV4_FIX = 43,    // LV4(변경불가) 

    HIDE_CLOSE = 99,
}
