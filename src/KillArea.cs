/*
 * Trigger zone around the player that holds entering enemies until the matching spoken word
 * removes them. Each entering "Enemy"-tagged object is pushed onto one of six stacks, chosen by
 * passing its name to GetID. Atk removes every enemy in one stack, and from then on enemies
 * entering with that same name are removed at once. StartEvent runs the item event: rapid
 * spawning, 10x speed, clearing every stack and removing anything that enters until it restores
 * the previous speed and normal spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KillArea : MonoBehaviour
{
    [SerializeField] private CircleCollider2D _circleCollider2D;

    PlayerScript player;
    /// <summary>
    /// Enemies destroyed elsewhere, such as by hitting the player, stay in these stacks as null
    /// entries and are skipped when popped.
    /// </summary>
    List<Stack<GameObject>> monsterObjects;

    string curName;

    bool startevent;
    Vector2 cu_speedBalance;
    public void Init(float radius, PlayerScript player)
    {
        _circleCollider2D.radius = radius;
        // Empty until the first Atk, so no enemy name matches before that.
        curName = "";
        this.player = player;
    }
    void Start()
    {
        if (_circleCollider2D == null)
        {
            _circleCollider2D = GetComponent<CircleCollider2D>();
        }
        monsterObjects = new List<Stack<GameObject>>();
        for (int i = 0; i < 6; i++)
        {
            monsterObjects.Add(new Stack<GameObject>());
        }

    }

    public void Atk(string name)
    {
        this.curName = name;
        int id = GetID(name);
        // Empties the whole stack; destroyed objects compare equal to null and are skipped.
        while (monsterObjects[id].Count > 0)
        {
            GameObject obj = monsterObjects[id].Pop();
            if (obj == null) continue;
            obj.GetComponent<Enemy>().RemoveObject();
        }
    }

    public IEnumerator StartEvent()
    {
        GameManager.Instance.enemySpawn.StartSpawnEvent();
        // Saved so the event's 10x speed can be undone afterwards; an event started during another
        // keeps the speed saved before the first.
        if (!startevent) cu_speedBalance = GameManager.Instance.speedbalance;
        startevent = true;
        GameManager.Instance.speedbalance = new Vector2(10f,10f);
        KillAllInArea();
        // Real-time waits: three seconds of rapid spawning, then one more second at event speed
        // before the speed is restored.
        yield return new WaitForSecondsRealtime(3);
        GameManager.Instance.enemySpawn.StopCurrentCoroutine();
        yield return new WaitForSecondsRealtime(1);
        GameManager.Instance.speedbalance = cu_speedBalance;
        startevent = false;
        // Returns the player animation to idle before normal spawning resumes.
        player.anim.SetTrigger("Idle");
        GameManager.Instance.enemySpawn.StartSpawn();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Enemy")) return;

        // 조건에 부합하면 바로 제거(실행중인 이벤트는 무조건 바로 제거)
        if (other.name == curName)
        {
            other.GetComponent<Enemy>().RemoveObject();
            return;
        }
        if (startevent)
        {
            other.GetComponent<Enemy>().RemoveObject();
            return;
        }
        //조건에 부합하지 않으면 큐에 넣는다.
        monsterObjects[GetID(other.name)].Push(other.gameObject);
    }

    private void KillAllInArea()
    {
        foreach (var objStack in monsterObjects)
        {
            while (objStack.Count > 0)
            {
                GameObject obj = objStack.Pop();
                if (obj == null) continue;
                obj.GetComponent<Enemy>().RemoveObject();
            }
        }
    }




    int GetID(string name)
    {
        switch (name)
        {
            case "웃음":
                return 0;
            case "짜증":
                return 1;
            case "울음":
                return 2;
            case "놀람":
                return 3;
            case "진지":
                return 4;
        }
        return 0;
    }
}
