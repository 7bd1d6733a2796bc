/*
 * An enemy or item that flies toward the centre, configured by an EnemySO. Init is called right
 * after spawning: it picks one of two animator variants, names the object after the spell (the
 * name KillArea matches against), tags it by type, and fixes its direction. FixedUpdate then sets
 * a constant velocity scaled by the game's speedbalance.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public EnemySO so;
    Vector2 center;
    Rigidbody2D rigid;

    Vector2 dir;

    Animator anim;
    public GameObject particle;
    private void Awake()
    {
        anim = GetComponent<Animator>();
        rigid = GetComponent<Rigidbody2D>();
    }
    public void Init(EnemySO _so)
    {
        so = _so;
        // Random.Range with int arguments excludes the upper bound, so the suffix is 1 or 2.
        anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("EnemyAnimator/"+so.spell+Random.Range(1,3));
        gameObject.name = so.spell;
        gameObject.tag = so.type == type.talk ? "Enemy" : "Item";
        center = Vector2.zero;
        // Points toward (0, -0.7): the direction is (0, -0.7) minus the position, normalized, and
        // it is fixed for the object's lifetime.
        dir = -new Vector2(transform.position.x, transform.position.y + 0.7f).normalized;
    }

    void Start()
    {

    }

    private void FixedUpdate()
    {
        rigid.linearVelocity = dir * so.speed * GameManager.Instance.speedbalance;

    }

    /// <summary>
    /// Spawns the particle effect, removes this object from GameManager's list and then destroys
    /// it.
    /// </summary>
    public void RemoveObject()
    {
        Debug.Log("삭제");
        Instantiate(particle,transform.position,Quaternion.identity);
        GameManager.Instance.enemyListRemove(gameObject);
        Destroy(gameObject);
    }


}
