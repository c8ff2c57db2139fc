using Xunit;

/// <summary>The start reaches the title, with every table loaded and the title's set-up run to its end.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void TitleAppearsAfterTheLogoWithTheTablesLoaded()
    {
        TitleView title = StartToTitle();
        Assert.Equal(ViewType.TitleView, title.ViewType);
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(SettingsPopup.Instance.IsOpened, "the title's set-up made the settings popup hidden");
        Assert.DoesNotContain("Can't Load", ErrorLog);
        Assert.DoesNotContain("failed to parse", ErrorLog);
        Assert.DoesNotContain("JsonSerializationException", ErrorLog);
        Assert.NotNull(TableDataManager.Instance.FindWeekInitData(1));
    }
}
