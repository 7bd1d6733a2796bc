/*
 * Component whose only method is an empty Awake, so it has no runtime effect.
 */
using UnityEngine;

public class rankList : MonoBehaviour
{
    void Awake()
    {

    }
}
