/*
 * Asset data for one enemy kind: name, speed, spell and type (talk or item).
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemySO", menuName = "Scriptable Objects/EnemySO")]
public class EnemySO : ScriptableObject
{
    public string maskName;
    public float speed;
    public string spell;
    public type type;
}

public enum type
{
    talk,
    item
}
