using UnityEngine;

/// <summary>
/// Stage panel that warns of the coming battle: how many characters of each camp stand ready to
/// fight. Board thumbnails also start their drop from its position.
/// </summary>
public class UIMovePreviewInfo : MonoBehaviour
{
    [SerializeField] private GameObject _objBattle;
    [SerializeField] private UILabel _labelBattleMou;
    [SerializeField] private UILabel _labelBattleSea;

    /// <summary>
    /// Shows the battle part only while a battle is coming.
    /// </summary>
    public void ShowBattleInfo()
    {
        bool beInBattle = CharacterManager.Instance.BeInBattle;
        _objBattle.SetActive(beInBattle);
        if (!beInBattle) return;

        var readyOnes = CharacterManager.Instance.Characters.FindAll(x => !x.IsUseless && x.ReadyToBattle);
        _labelBattleMou.text = readyOnes.FindAll(x => x.Camp == CampType.MOUNTAIN).Count.ToString();
        _labelBattleSea.text = readyOnes.FindAll(x => x.Camp == CampType.SEASIDE).Count.ToString();
    }

    public void HideObjBattle()
    {
        _objBattle.SetActive(false);
    }
}
