public static class GlobalConstant
{
    public static bool isGameOver;
    public static bool isGameSuccess;
    // Set by the player's fists while a blow is swinging.
    public static bool isAttack;
    public static bool isEnemyFight;
    public static bool policeManActive;
    public static bool isOnVehicle;
    public static int hitPower = 25;
}
