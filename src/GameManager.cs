/*
 * Holds the run's shared state: the list of live enemies, the game-over flag, and the speedbalance
 * multiplier that Enemy velocity reads. ResetGame runs in Start and whenever "GameScene" loads. It
 * clears the flag, resets the speed to one, restores the spawn interval and empties the list.
 * SpeedUp raises the speed and shortens the spawn interval together. GameOver stores the elapsed
 * time, sets Time.timeScale to 0 and opens the ending panel, passing whether that time beats the
 * last stored score.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
    public UIManager uiManager;
    [HideInInspector] public EnemySpawn enemySpawn;
    public List<GameObject> enemys = new List<GameObject>();
    public bool gameOver = false;
    public Vector2 speedbalance;

    void Awake()
    {
        // Expects an EnemySpawn on the same GameObject; ResetGame uses it right away.
        enemySpawn = GetComponent<EnemySpawn>();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "GameScene")
        {
            ResetGame();
        }
    }

    void Start()
    {
        CustomSingleTon<UserDataLoader>.Instance.LoadData();
        ResetGame();
    }

    public void ResetGame()
    {
        gameOver = false;
        speedbalance = Vector2.one;
        enemySpawn.ResetDuration();
        enemys.Clear();
    }

    public void SpeedUp()
    {
        speedbalance += new Vector2(0.1f, 0.1f);
        enemySpawn.DownDuration();
    }

    public bool GetGameOver()
    {
        return gameOver;
    }

    public void GameOver()
    {
        gameOver = true;
        CustomSingleTon<DataLoader>.Instance.SetRecord(uiManager.GetTime());
        Time.timeScale = 0;

        uiManager.OpenEndingPanel(CustomSingleTon<UserDataLoader>.Instance.lastScore() < uiManager.GetTime());
    }

    public void enemyListRemove(GameObject obj)
    {
        enemys.Remove(obj);
    }
}
