/*
 * Player that reacts to the voice recognizer and to collisions. Awake subscribes Attack to
 * recognized keywords and shows the arm when recognition starts. Attack hides the arm and fires
 * the animation trigger named by the keyword. It then starts KillArea's item event for "Item" or
 * "EItem", and otherwise removes the enemies stored under that name. An enemy that touches the
 * player is dropped from GameManager's list, destroyed and costs one health; reaching 0 ends the
 * game.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Voice;

public class PlayerScript : MonoBehaviour
{
    [SerializeField] KillArea _killArea;
    [SerializeField] float radius;
    [SerializeField] LayerMask enemy;
    [SerializeField] GameObject arm;
    [SerializeField] int health = 5;
    [HideInInspector] public Animator anim;
    SpriteRenderer spriteRenderer;
    AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        if (_killArea == null)
        {
            _killArea = GetComponentInChildren<KillArea>();
        }
        // Gives the kill area its radius and a reference back to this player.
        _killArea.Init(radius, this);
        CustomSingleTon<KeywordRecognizer>.Instance.OnKeywordRecognized.AddListener(Attack);
        CustomSingleTon<KeywordRecognizer>.Instance.OnRecognitionStarted.AddListener(() => StartCoroutine(ArmOpen()));
    }

    public void Attack(string name)
    {

        arm.SetActive(false);

        // The keyword is used directly as the trigger name, so the Animator needs a trigger for
        // each keyword it can receive.
        anim.SetTrigger(name);
        if (name == "Item" || name == "EItem")
        {
            StartCoroutine(_killArea.StartEvent());
        }
        else
        {
            _killArea.Atk(name);
        }
    }

    public IEnumerator ArmOpen()
    {
        // If the arm is already showing, it is left alone so its swing isn't restarted.
        if (arm.activeInHierarchy) yield break;
        arm.SetActive(true);
        yield return null;
    }


    //충돌하면
    void OnTriggerEnter2D(Collider2D collision)
    {

        if (!collision.gameObject.CompareTag("Enemy")) return;
        GameManager.Instance.enemyListRemove(collision.gameObject);
        Destroy(collision.gameObject);
        StartCoroutine(TakeDamaged());
    }

    IEnumerator TakeDamaged()
    {
        audioSource.PlayOneShot(audioSource.clip);
        spriteRenderer.color = Color.red;
        health--;
        GameManager.Instance.uiManager.UpdateHealthUI();
        if (health <= 0) GameManager.Instance.GameOver();
        // A real-time wait, so the red flash still ends after GameOver sets Time.timeScale to 0.
        yield return new WaitForSecondsRealtime(0.2f);
        spriteRenderer.color = Color.white;
    }


    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

}
