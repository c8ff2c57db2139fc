/// <summary>
/// Numbers screens by group: views reachable from settings from 100, theme prologues 201 to 212,
/// epilogue views from 300 and facility management from 501, with None at 0. FirstView is the first
/// prologue, so for n from 0 to 11 the sum lands on a prologue; for example FirstView + 2 is 203,
/// Theme03PrologueView. EpiloguePage1 is EpilogueView.
/// </summary>
public enum ViewType
{
    None                      = 0,

    #region ViewType : On Option of Setting
    TitleView         = 100,
    InnLobbyView      = 101,
    InnAtticView      = 102,   // 추후 다락 추가 시 사용
    StageView         = 103,
    AlbumView         = 104,
    CollectionView    = 105,
    MonthlyResultView = 106,
    SaveLoadView      = 107,
    CreditView        = 108,
    #endregion

    #region ViewType : ON years(on game)
    Theme01PrologueView = 201,
    FirstView = Theme01PrologueView,   // FirstView + n opens theme n + 1's prologue
    Theme02PrologueView = 202,
    Theme03PrologueView = 203,
    Theme04PrologueView = 204,
    Theme05PrologueView = 205,
    Theme06PrologueView = 206,
    Theme07PrologueView = 207,
    Theme08PrologueView = 208,
    Theme09PrologueView = 209,
    Theme10PrologueView = 210,
    Theme11PrologueView = 211,
    Theme12PrologueView = 212,
    #endregion


    EpilogueView       = 300,
    EpiloguePage1      = EpilogueView,
    EpilogueTrialView  = 301,

    #region ViewType : FacilityManage
    FM_ResultView      = 501,
    #endregion
}
