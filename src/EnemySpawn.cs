/*
 * Spawns enemies at random points in a ring around this object, initializes each one from a random
 * EnemySO and registers it in GameManager's list. Only one spawn coroutine runs at a time, because
 * StartSpawn and StartSpawnEvent stop the current one first. The normal loop waits duration
 * seconds between spawns and ends on game over. The event loop spawns every 0.1 seconds until
 * another caller stops it. All waits use real time, so Time.timeScale does not affect them.
 */
using System.Collections;
using UnityEngine;

public class EnemySpawn : MonoBehaviour
{
    [SerializeField] private GameObject prefab;
    [SerializeField] private float innerRadius = 5f;
    [SerializeField] private float outerRadius = 8f;
    /// <summary>
    /// Each DownDuration call lowers it by 0.2 (0.9 → 0.7 → 0.5), and ResetDuration restores the
    /// value captured in Awake.
    /// </summary>
    public float duration = 0.9f;
    [SerializeField] EnemySO[] enemySO;

    Coroutine _currentSpawnCoroutine;
    float _initialDuration;

    void Awake()
    {
        // Captured before any DownDuration call, so a reset returns to the Inspector value.
        _initialDuration = duration;
    }

    // 게임 시작하면 호출
    void Start()
    {
        StartSpawn();
    }

    // 게임 재시작에서 호출
    public void ResetDuration()
    {
        duration = _initialDuration;
    }

    public void StartSpawn()
    {
        StopCurrentCoroutine();
        _currentSpawnCoroutine = StartCoroutine(CSpawn());
    }
    public void StartSpawnEvent()
    {
        StopCurrentCoroutine();
        _currentSpawnCoroutine = StartCoroutine(CSpawnEvent());
    }

    public void StopCurrentCoroutine()
    {
        if (_currentSpawnCoroutine != null)
        {
            StopCoroutine(_currentSpawnCoroutine);
            _currentSpawnCoroutine = null;
        }
    }

    public IEnumerator CSpawn()
    {
        Vector2 center = transform.position;
        while (!GameManager.Instance.GetGameOver())
        {
            // 균일한 분포를 위해 반지름 제곱 방식 사용
            float angle = Random.Range(0f, Mathf.PI * 2f);
            // With inner radius 5 and outer radius 8, r² is drawn from [25, 64] and the radius
            // lies in [5, 8], with more points toward the outer edge.
            float radius = Mathf.Sqrt(Random.Range(innerRadius * innerRadius, outerRadius * outerRadius));

            Vector2 spawnPos = center + new Vector2(
                Mathf.Cos(angle) * radius,
                Mathf.Sin(angle) * radius
            );
            GameObject enemy = Instantiate(prefab, spawnPos, Quaternion.identity);
            // Init must run before the enemy's first FixedUpdate, which reads so.
            enemy.GetComponent<Enemy>().Init(enemySO[Random.Range(0, enemySO.Length)]);
            GameManager.Instance.enemys.Add(enemy);
            yield return new WaitForSecondsRealtime(duration);
        }
    }
    public IEnumerator CSpawnEvent()
    {
        Vector2 center = transform.position;
        // Has no game-over check. KillArea.StartEvent stops it through StopCurrentCoroutine.
        while (true)
        {
            // 균일한 분포를 위해 반지름 제곱 방식 사용
            float angle = Random.Range(0f, Mathf.PI * 2f);
            float radius = Mathf.Sqrt(Random.Range(innerRadius * innerRadius, outerRadius * outerRadius));
            Debug.Log("이벤트실행");
            Vector2 spawnPos = center + new Vector2(
                Mathf.Cos(angle) * radius,
                Mathf.Sin(angle) * radius
            );
            GameObject enemy = Instantiate(prefab, spawnPos, Quaternion.identity);
            enemy.GetComponent<Enemy>().Init(enemySO[Random.Range(0, enemySO.Length)]);
            GameManager.Instance.enemys.Add(enemy);
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    public void DownDuration()
    {
        duration -= 0.2f;
    }

    /// <summary>
    /// Shows the spawn ring in the editor: red for the inner radius, green for the outer radius.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, innerRadius);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, outerRadius);
    }
}
