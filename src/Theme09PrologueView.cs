/// <summary>
/// Theme 09 prologue: Awake records this as Instance and hides skip. EndPrologue marks playback
/// finished through _isPlaying, loads InnLobbyView, then keeps the skip button hidden.
/// </summary>
public class Theme09PrologueView : PrologueViewBase
{
	private static Theme09PrologueView _instance;

	public static Theme09PrologueView Instance => _instance;

	public override ViewType ViewType => ViewType.Theme09PrologueView;

	private void Awake()
	{
		_instance = this;
		_buttonSkip.gameObject.SetActive(value: false);
	}

	public override void EndPrologue()
	{
		_isPlaying = false;
		ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
		_buttonSkip.gameObject.SetActive(value: false);
	}
}
