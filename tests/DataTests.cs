/*
 * Tests the sheet data path without a game scene: a DataLoader fed by the local sheet server,
 * ConvertJson's fetching and TSV parsing, and the two singleton helpers. Each test starts on a
 * fresh engine from the constructor. Loads finish asynchronously, so tests poll with Host.Until,
 * which steps frames until a condition holds or 500 tries run out. Tests that read logs swap
 * Console.Error or Console.Out for a StringWriter and restore it in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Sheet data, ConvertJson and the singletons, with no game scene.
/// </summary>
public class DataTests
{
    public DataTests() => Host.FreshEngine();

    /// <summary>
    /// Builds a DataLoader aimed at the local sheet with range A1:E20 and one entry per gid, so gid
    /// "1" maps to scene "Scene1". The fields are set inside Engine.Build, and one zero-length
    /// frame is stepped before the loader is returned.
    /// </summary>
    static DataLoader Loader(params string[] gids)
    {
        DataLoader loader = null;
        Engine.Build(() =>
        {
            loader = new GameObject("DataLoader", typeof(DataLoader)).GetComponent<DataLoader>();
            Engine.Set(loader, "path", Host.SheetAddress);
            Engine.Set(loader, "range", "A1:E20");
            Engine.Set(loader, "sheets", gids.Select(gid => new DataLoader.SheetInfo { sceneName = "Scene" + gid, gid = gid }).ToArray());
        });
        Engine.Step(0);
        return loader;
    }

    [Fact]
    public void TwoTabsLoadAndMerge()
    {
        var loader = Loader("0", "1");
        Host.Until(() => loader.IsLoaded);
        Assert.Equal("웃음", loader.GetText(1, DataLoader.Language.Kr));
        Assert.Equal("End", loader.GetAnswer(11, DataLoader.Language.En));
        Assert.Equal(new[] { "Start", "End" }, loader.GetKeywordsByScene("Scene1", DataLoader.Language.En));
        Assert.Empty(loader.GetKeywordsByScene("Nowhere", DataLoader.Language.Kr));
    }

    [Fact]
    public void AMissingTabIsLoggedAndLeavesIsLoadedFalse()
    {
        var errors = new StringWriter();
        var console = Console.Error;
        Console.SetError(errors);
        try
        {
            var loader = Loader("0", "9");
            // Waits until both the logged failure for gid 9 and the text from tab 0 are in, so
            // IsLoaded is checked after the good tab has arrived.
            Host.Until(() => errors.ToString().Contains("gid=9") && loader.GetText(1, DataLoader.Language.Kr) != null);
            Assert.False(loader.IsLoaded);
        }
        finally { Console.SetError(console); }
    }

    [Fact]
    public void FetchRawDataGivesTheRangeAndTheMenuActionLogsEveryRecord()
    {
        string raw = null;
        ConvertJson.FetchRawData(Host.SheetAddress, "1", "B2:C3", text => raw = text);
        Host.Until(() => raw != null);
        Assert.Equal("시작\tStart\n끝\tEnd", raw);

        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            var convert = CustomSingleTon<ConvertJson>.Instance;
            convert.testAddress = Host.SheetAddress;
            convert.testSheetId = "1";
            typeof(ConvertJson).GetMethod("TestFetchData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(convert, null);
            Host.Until(() => output.ToString().Contains("En_an: End"));
            Assert.Contains("총 2개", output.ToString());
        }
        finally { Console.SetOut(console); }
    }

    [Fact]
    public void ParseTsvToTableRules()
    {
        // Traced: the empty third header is dropped and the blank line skipped. Of the two rows
        // with ID 1, the first is kept, so En stays "one". Row 2 is too short to reach En, so that
        // field gives null.
        var table = ConvertJson.ParseTsvToTable("ID\tKr\t\tEn\r\n1\t하나\tx\tone\r\n\r\n1\t둘\t\ttwo\r\n2\t셋\r\n");
        Assert.Equal(new[] { "1", "2" }, table.Keys);
        Assert.Equal(new[] { "ID", "Kr", "En" }, ConvertJson.GetRow(table, "1").Keys);
        Assert.Equal("one", ConvertJson.GetField(table, "1", "En"));
        Assert.Null(ConvertJson.GetField(table, "2", "En"));
        Assert.Null(ConvertJson.GetRow(table, "3"));
        Assert.Empty(ConvertJson.ParseTsvToTable("ID\tKr\n"));
    }

    [Fact]
    public void SingletonsFindOrCreateAndASecondCustomSingleTonIsDestroyed()
    {
        var first = CustomSingleTon<ConvertJson>.Instance;
        var second = new GameObject("Second", typeof(ConvertJson));
        SceneManager.LoadScene("Other");
        Engine.Step(0);
        // The scene load destroys the second ConvertJson, while the first stays the instance.
        Assert.True(second == null);
        Assert.Same(first, CustomSingleTon<ConvertJson>.Instance);
        Assert.Same(Singleton<rankList>.Instance, UnityEngine.Object.FindAnyObjectByType<rankList>());
    }
}
