/// <summary>
/// Row of a video collection entry, linked to an event by name.
/// </summary>
public class CollectionVideoData
{
    public int uid;
    public short index; // 갤러리ID - 그룹이나 행 개념으로 사용 (이벤트갤러리에서는 이벤트ID 등)
    public bool isNotUse; // Page Design-Change

    public ViewType viewType;

    public string imgThumbnail; // 수집아이콘IMG

    public string refEventUName; // 참조 이벤트
}
