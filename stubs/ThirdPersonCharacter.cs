// Stand-in for the engine's standard third-person character controller: with no animation to
// drive, Move only turns the character towards where it moves.
using UnityEngine;

public class ThirdPersonCharacter : MonoBehaviour
{
    public void Move(Vector3 move, bool crouch, bool jump)
    {
        if (move.magnitude > 0)
        {
            transform.rotation = Quaternion.LookRotation(move);
        }
    }
}
