/*
 * Exposes the player's transform through Instance, the GameController whose Awake ran last.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController Instance;
    public Transform MainPlayer;

    void Awake()
    {
        Instance = this;
    }
}
