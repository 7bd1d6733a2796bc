/*
 * Plays the game scene that GameScene.Register sets up, with each test starting it afresh through
 * Host.StartGame and moving time on in frames of 0.05 s. DictationRecognizer.Say only queues a
 * phrase, and the recognizer hears it in the next stepped frame, so each Say is followed by a step
 * before its effects are checked. Where timing must not depend on the spawner, Host.StopSpawning
 * clears it and enemies are placed by hand with Host.Spawn.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Windows.Speech;
using Voice;
using Xunit;

/// <summary>
/// The game, through the scene that the example builds, stepping frames.
/// </summary>
public class GameTests
{
    public GameTests() => Host.StartGame();

    /// <summary>
    /// Distance in the x-y plane from an enemy to the point (0, -0.7), so a drop in it measures
    /// progress toward that point.
    /// </summary>
    static float ToTarget(GameObject enemy) => ((Vector2)enemy.transform.position - new Vector2(0, -0.7f)).magnitude;

    [Fact]
    public void EnemiesSpawnOnTheRingAndHeadForThePlayer()
    {
        var first = GameManager.Instance.enemys.Single();
        Assert.InRange(((Vector2)first.transform.position).magnitude, 5f, 8f);
        float before = ToTarget(first);
        // One second is 20 frames. A distance shrinking by 1.4 to 1.6 means roughly 1.5 units a
        // second, and by then a second enemy has spawned.
        Host.Run(1);
        Assert.InRange(before - ToTarget(first), 1.4f, 1.6f);
        Assert.Equal(2, GameManager.Instance.enemys.Count);
        Assert.All(GameManager.Instance.enemys, enemy =>
            Assert.Equal(GameScene.Emotions.Contains(enemy.name) ? "Enemy" : "Item", enemy.tag));
    }

    [Fact]
    public void AnEmotionWordRemovesTheQueuedEnemiesOfThatEmotion()
    {
        Host.StopSpawning();
        var laugh = Host.Spawn("웃음", 0, 2.5f);
        var annoyed = Host.Spawn("짜증", 2.5f, 0);
        Engine.Step(0.05f);
        DictationRecognizer.Say("웃음이다");
        Engine.Step(0.05f);
        Assert.True(laugh == null);
        Assert.False(annoyed == null);
        Assert.DoesNotContain(laugh, GameManager.Instance.enemys);
        Assert.NotNull(Object.FindAnyObjectByType<AddFo>());
        Assert.Equal("웃음", CustomSingleTon<KeywordRecognizer>.Instance.lastResult.keyword);
        // An enemy of the same emotion spawned after the word is expected to be gone within 0.5 s,
        // which is 10 frames.
        var late = Host.Spawn("웃음", 0, 4);
        Host.Run(0.5f);
        Assert.True(late == null);
    }

    [Fact]
    public void ExactModeWantsTheWholeWordAndAPhraseWithNoKeywordRaisesNothing()
    {
        var recognizer = CustomSingleTon<KeywordRecognizer>.Instance;
        var heard = new List<string>();
        recognizer.OnKeywordRecognized.AddListener(heard.Add);
        DictationRecognizer.Say("안녕하세요");
        // The mode is set before any frame runs, so both queued phrases are judged in Exact mode:
        // the greeting holds no keyword, and "웃음이다" is not the whole word.
        Engine.Set(recognizer, "mode", RecognitionMode.Exact);
        DictationRecognizer.Say("웃음이다");
        Engine.Step(0);
        Assert.Empty(heard);
        Assert.Null(recognizer.lastResult);
        DictationRecognizer.Say(" 웃음 ");
        Engine.Step(0);
        Assert.Equal(new[] { "웃음" }, heard);
    }

    [Fact]
    public void TheItemWordClearsTheAreaThenRestoresSpeedAndSpawning()
    {
        Host.StopSpawning();
        var queued = Host.Spawn("진지", 0, 2.5f);
        Engine.Step(0.05f);
        DictationRecognizer.Say("Item");
        Engine.Step(0.05f);
        Assert.True(queued == null);
        Assert.Equal(10f, GameManager.Instance.speedbalance.x);
        // The second Item word comes at about 2.1 s. By about 6.3 s the speed is back to 1, and a
        // new enemy in the following second shows that spawning has resumed.
        Host.Run(2);
        DictationRecognizer.Say("Item");
        Host.Run(4.2f);
        Assert.Equal(1f, GameManager.Instance.speedbalance.x);
        var before = GameManager.Instance.enemys.ToList();
        Host.Run(1);
        Assert.Contains(GameManager.Instance.enemys, enemy => !before.Contains(enemy));
    }

    [Fact]
    public void TheFifthHitEndsTheGameAndTheRecordEntersTheBoard()
    {
        Host.StopSpawning();
        Host.Run(2);
        var ui = GameManager.Instance.uiManager;
        // Four enemies placed at (0, 0.5) all hit within the one frame, leaving the game running
        // with one heart showing.
        for (int i = 0; i < 4; i++) Host.Spawn("울음", 0, 0.5f);
        Engine.Step(0.05f);
        Assert.False(GameManager.Instance.GetGameOver());
        Assert.Equal(Color.red, Object.FindAnyObjectByType<PlayerScript>().GetComponent<SpriteRenderer>().color);
        Assert.Single(Host.Get<GameObject[]>(ui, "hearts"), heart => heart.activeSelf);
        Host.Spawn("울음", 0, 0.5f);
        Engine.Step(0.05f);
        var dataLoader = CustomSingleTon<DataLoader>.Instance;
        Assert.Equal(0f, Time.timeScale);
        Assert.True(dataLoader.HasRecord);
        Assert.Equal(ui.GetTime(), dataLoader.CurrentRecord);
        Assert.True(Host.Get<GameObject>(ui, "endingPanel").activeSelf);
        Assert.True(Host.Get<GameObject>(ui, "newRecordMark").activeSelf);

        Host.Get<TMP_InputField>(ui, "nameInput").text = "Tester";
        ui.SaveRecord();
        ui.SaveRecord();
        Assert.Single(CustomSingleTon<UserDataLoader>.Instance.ranks);
        var ranking = Object.FindAnyObjectByType<RankingUI>();
        Assert.Equal("Tester", Host.Get<TMP_Text[]>(ranking, "nameText")[0].text);
        Assert.Equal("00:02", Host.Get<TMP_Text[]>(ranking, "timeText")[0].text);

        string saved = Application.persistentDataPath;
        // The engine is reset but the save folder is kept, so a new UserDataLoader reads the board
        // back from disk.
        Host.FreshEngine();
        Application.persistentDataPath = saved;
        var board = new GameObject("Board", typeof(UserDataLoader)).GetComponent<UserDataLoader>();
        board.LoadData();
        Assert.Equal("Tester", board.ranks.Single().name);
    }

    [Fact]
    public void OnAFullBoardAShorterRunIsNoNewRecord()
    {
        var board = CustomSingleTon<UserDataLoader>.Instance;
        // Scores 100 to 105 and then 1 are added. The board keeps the five highest in descending
        // order, which drops 100 and Slow.
        for (int i = 0; i < 6; i++) board.AddRank("Player" + i, 100 + i);
        board.AddRank("Slow", 1);
        Assert.Equal(new[] { 105f, 104, 103, 102, 101 }, board.ranks.Select(rank => rank.score));
        // A run of about one second scores below the lowest kept score of 101, so no new-record
        // mark appears.
        Host.Run(1);
        GameManager.Instance.GameOver();
        Assert.False(Host.Get<GameObject>(GameManager.Instance.uiManager, "newRecordMark").activeSelf);
    }

    [Fact]
    public void TheSurvivalTimeSpeedsTheGameUpAtEachInterval()
    {
        Host.StopSpawning();
        var ui = GameManager.Instance.uiManager;
        Engine.Set(ui, "speedUpInterval", 1f);
        // 42 frames cross two one-second intervals: the speed goes from 1 to 1.2 and the spawn
        // duration from 0.9 to 0.5.
        Host.Run(2.1f);
        Assert.Equal(1.2f, GameManager.Instance.speedbalance.x, 3);
        Assert.Equal(0.5f, GameManager.Instance.enemySpawn.duration, 3);
        Assert.Equal(ui.GetTime().ToString("0.0"), Host.Get<TMP_Text>(ui, "timeText").text);
        GameManager.Instance.ResetGame();
        Assert.Equal(1f, GameManager.Instance.speedbalance.x);
        Assert.Equal(0.9f, GameManager.Instance.enemySpawn.duration);
    }

    [Fact]
    public void TheArmSwingsToZeroThenHidesAndTurnsBack()
    {
        var arm = Object.FindAnyObjectByType<PlayerArm>();
        Engine.Step(0.05f);
        Assert.InRange(Quaternion.Angle(arm.transform.rotation, Quaternion.identity), 1f, 89f);
        Host.Run(1);
        Assert.False(arm.gameObject.activeSelf);
        Assert.Equal(0f, Quaternion.Angle(arm.transform.rotation, Quaternion.Euler(0, 0, 90)), 2);
    }

    [Fact]
    public void SayingMainOnTheOpenRankingBoardLoadsTheMainScene()
    {
        DictationRecognizer.Say("메인");
        // Two frames are needed: the first hears the word, and the second performs the scene load
        // requested during it.
        Engine.Step(0);
        Engine.Step(0);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        GameManager.Instance.GameOver();
        var panel = Host.Get<GameObject>(GameManager.Instance.uiManager, "endingPanel");
        var names = Host.Get<TMP_Text[]>(Object.FindAnyObjectByType<RankingUI>(), "nameText");
        // With the ending panel hidden, the word does nothing; it loads MainScene only once the
        // panel shows.
        panel.SetActive(false);
        DictationRecognizer.Say("메인");
        Engine.Step(0);
        Engine.Step(0);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        panel.SetActive(true);
        DictationRecognizer.Say("메인");
        Engine.Step(0);
        Engine.Step(0);
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        CustomSingleTon<UserDataLoader>.Instance.AddRank("Later", 1);
        // The ranking text taken from the unloaded scene is not rewritten by a later rank.
        Assert.Equal("", names[0].text);
    }

    [Fact]
    public void TestBtnLoadsTheEnemyScene()
    {
        Object.FindAnyObjectByType<PlayerScript>().gameObject.AddComponent<Test>().TestBtn();
        Engine.Step(0);
        // TestBtn switches to the Enemy scene. The player goes with the old scene, while the
        // DataLoader survives the change.
        Assert.Equal("Enemy", SceneManager.GetActiveScene().name);
        Assert.Null(Object.FindAnyObjectByType<PlayerScript>());
        Assert.NotNull(Object.FindAnyObjectByType<DataLoader>());
    }
}
