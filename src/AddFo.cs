/*
 * On start, gives this object's Rigidbody2D one impulse in a random direction with strength
 * between 1 and 3, plus a random spin impulse between -1 and 1.
 */
using UnityEngine;

public class AddFo : MonoBehaviour
{
    Rigidbody2D rigidbody2D;
    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        
        // 다양한 방향으로 튀어나가는 효과
        rigidbody2D.AddForce(
            new Vector2(
                Random.Range(-1f, 1f),
                Random.Range(-1f, 1f)
            ).normalized * Random.Range(1f, 3f),
            ForceMode2D.Impulse
        );

        // 빙글빙글 회전하는 효과
        rigidbody2D.AddTorque(
            Random.Range(-1f, 1f),
            ForceMode2D.Impulse
        );
    }

}
