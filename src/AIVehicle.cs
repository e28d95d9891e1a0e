/*
 * Records whether a vehicle is empty or carries the player.
 */
using UnityEngine;

public enum VehicleStatus
{
    Empty, Player
}

public class AIVehicle : MonoBehaviour
{
    public VehicleStatus vehicleStatus;
}
