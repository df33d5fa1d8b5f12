using UnityEngine;

/// <summary>
/// Holds the enemy's AI byte for the level.
/// </summary>
public static class LevelInfo
{
    private static byte enemyAI;

    public static void RandomizeAI()
    {
        enemyAI = (byte)Random.Range(0, 256);
    }

    public static byte GetEnemyAI()
    {
        return enemyAI;
    }
}
