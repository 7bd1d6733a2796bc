/*
 * Swings the arm from its starting rotation toward the identity rotation, easing a little each
 * frame. It deactivates itself once it has covered 95% of the starting angle. On disable it snaps
 * back to the start, so the next activation replays the swing.
 */
using UnityEngine;

public class PlayerArm : MonoBehaviour
{
    Quaternion target;
    Quaternion startRotation;

    [SerializeField] float rotateSpeed;

    float initialAngle;
    void Awake()
    {
        target = Quaternion.identity;
        startRotation = transform.rotation;
    }
    void OnEnable()
    {
        initialAngle = Quaternion.Angle(startRotation, target);
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, target, Time.deltaTime * rotateSpeed);

        // 목표에 얼마나 가까워졌는지 (0 = 초기, 1 = 목표 도달)
        float remaining = Quaternion.Angle(transform.rotation, target);
        // For example, with a 90° start angle and 4° left, progress is about 0.956 and the arm
        // hides. A start angle of 0 gives 1, so the arm hides on its first frame.
        float progress = initialAngle > 0f ? 1f - (remaining / initialAngle) : 1f;

        if (progress >= 0.95f)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        transform.rotation = startRotation;
    }
}
