/*
 * Holds a character's hit points, starting at 100.
 */
using UnityEngine;

public class StatusInGame : MonoBehaviour
{
    public int hp = 100;
}
