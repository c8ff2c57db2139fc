/// <summary>
/// Theme 11 prologue: Awake assigns the static Instance and hides the skip button. Ending sets
/// _isPlaying false, asks ViewLoader for InnLobbyView and hides the skip button once more.
/// </summary>
public class Theme11PrologueView : PrologueViewBase
{
	private static Theme11PrologueView _instance;

	public static Theme11PrologueView Instance => _instance;

	public override ViewType ViewType => ViewType.Theme11PrologueView;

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
