/// <summary>
/// Lazily creates one shared GameInfo on first access to Instance; InitGame has an empty body.
/// </summary>
public class GameInfo
{
    private static GameInfo _instance;

    public static GameInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameInfo();
            }
            return _instance;
        }
    }

    public void InitGame()
    {
    }
}
