using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Voice;

/// <summary>
/// Builds the game scene from the game's classes, as the editor's scene would hold them.
/// </summary>
public static class GameScene
{
    public static readonly string[] Emotions = { "웃음", "짜증", "울음", "놀람", "진지" };

    /// <summary>Registers "GameScene"; its DataLoader reads the sheet service at sheetAddress.</summary>
    public static void Register(string sheetAddress)
    {
        SceneManager.builders["GameScene"] = () => Build(sheetAddress);
    }

    static void Build(string sheetAddress)
    {
        var dataLoader = Add<DataLoader>("DataLoader");
        Engine.Set(dataLoader, "path", sheetAddress);
        Engine.Set(dataLoader, "range", "A1:E20");
        Engine.Set(dataLoader, "sheets", new[] { new DataLoader.SheetInfo { sceneName = "GameScene", gid = "0" } });
        Engine.Set(Add<KeywordRecognizer>("KeywordRecognizer"), "mode", RecognitionMode.Contains);
        Add<KeywordActor>("KeywordActor");

        var particle = new GameObject("Particle");
        for (int i = 0; i < 6; i++) Add<AddFo>("Piece", particle.transform).gameObject.AddComponent<Rigidbody2D>();
        var enemy = new GameObject("Enemy", typeof(Enemy), typeof(Rigidbody2D), typeof(Animator), typeof(CircleCollider2D));
        enemy.GetComponent<Enemy>().particle = Engine.Prefab(particle);
        Engine.Prefab(enemy);

        var masks = new EnemySO[Emotions.Length + 1];
        for (int i = 0; i < masks.Length; i++)
        {
            masks[i] = ScriptableObject.CreateInstance<EnemySO>();
            masks[i].spell = masks[i].maskName = i < Emotions.Length ? Emotions[i] : "Item";
            masks[i].type = i < Emotions.Length ? type.talk : type.item;
            masks[i].speed = 1.5f;
        }
        var gameManager = Add<GameManager>("GameManager");
        var spawn = gameManager.gameObject.AddComponent<EnemySpawn>();
        Engine.Set(spawn, "prefab", enemy);
        Engine.Set(spawn, "enemySO", masks);

        var ui = Add<UIManager>("UI");
        gameManager.uiManager = ui;
        var hearts = new GameObject[5];
        for (int i = 0; i < hearts.Length; i++) hearts[i] = new GameObject("Heart" + i);
        var panel = new GameObject("EndingPanel");
        panel.transform.SetParent(ui.transform);
        var ranking = Add<RankingUI>("Ranking", panel.transform);
        Engine.Set(ranking, "nameText", Texts(panel.transform, "Name"));
        Engine.Set(ranking, "timeText", Texts(panel.transform, "Time"));
        var newRecord = new GameObject("NewRecord");
        newRecord.transform.SetParent(panel.transform);
        Engine.Set(ui, "hearts", hearts);
        Engine.Set(ui, "timeText", Add<TMP_Text>("Time", ui.transform));
        Engine.Set(ui, "endingPanel", panel);
        Engine.Set(ui, "newRecordMark", newRecord);
        Engine.Set(ui, "nameInput", Add<TMP_InputField>("NameInput", panel.transform));
        panel.SetActive(false);

        var player = Add<PlayerScript>("Player");
        foreach (var type in new[] { typeof(Animator), typeof(SpriteRenderer), typeof(AudioSource) }) player.gameObject.AddComponent(type);
        player.gameObject.AddComponent<CircleCollider2D>();
        Engine.Set(player, "radius", 3f);
        var killArea = Add<KillArea>("KillArea", player.transform);
        Engine.Set(killArea, "_circleCollider2D", killArea.gameObject.AddComponent<CircleCollider2D>());
        var arm = Add<PlayerArm>("Arm", player.transform);
        arm.transform.rotation = Quaternion.Euler(0, 0, 90);
        Engine.Set(arm, "rotateSpeed", 5f);
        arm.gameObject.SetActive(false);
        Engine.Set(player, "arm", arm.gameObject);
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var gameObject = new GameObject(name, typeof(T));
        gameObject.transform.SetParent(parent);
        return gameObject.GetComponent<T>();
    }

    static TMP_Text[] Texts(Transform parent, string name)
    {
        var texts = new TMP_Text[5];
        for (int i = 0; i < texts.Length; i++) texts[i] = Add<TMP_Text>(name + i, parent);
        return texts;
    }
}
