/// <summary>
/// Row of a gallery collection entry. index groups entries into rows.
/// </summary>
public class CollectionGalleryData
{
    public int uid;
    public short index; // 갤러리ID - 그룹이나 행 개념으로 사용 (이벤트갤러리에서는 이벤트ID 등)
    public bool isNotUse; // Page Design-Change

    public string refEventUName; // 참조 이벤트

    public string strIllustrator; // 일러스트 작가
    public string imgThumbnail; // 수집아이콘IMG
    public string fileName; // ImgFileName
}
