/// <summary>
/// Theme 06 prologue view: Awake stores this instance as the static Instance and hides the
/// inherited skip button.
/// </summary>
public class Theme06PrologueView : PrologueViewBase
{
	private static Theme06PrologueView _instance;

	public static Theme06PrologueView Instance => _instance;

	public override ViewType ViewType => ViewType.Theme06PrologueView;

	private void Awake()
	{
		_instance = this;
		_buttonSkip.gameObject.SetActive(value: false);
	}
}
