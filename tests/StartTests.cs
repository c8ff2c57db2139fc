using System;
using System.IO;
using Xunit;

/// <summary>Job 1: the start reaches the title, with every table loaded.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void TitleAppearsAfterTheLogoWithTheTablesLoaded()
    {
        var log = new StringWriter();
        TextWriter stdout = Console.Out, stderr = Console.Error;
        Console.SetOut(log);
        Console.SetError(log);
        try
        {
            TitleView title = StartToTitle();
            Assert.Equal(ViewType.TitleView, title.ViewType);
            Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
        finally { Console.SetOut(stdout); Console.SetError(stderr); }
        Assert.DoesNotContain("Can't Load", log.ToString());
        Assert.DoesNotContain("failed to parse", log.ToString());
        Assert.DoesNotContain("JsonSerializationException", log.ToString());
        Assert.NotNull(TableDataManager.Instance.FindWeekInitData(1));
    }
}
