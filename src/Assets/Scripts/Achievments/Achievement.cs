/*
 * Serializable record of one achievement's threshold, reward, message and unlock state.
 */
using System;

[Serializable]
public class Achievement
{
    public int reward = 100;
    public int valueToUnlock;
    public int distanceA;
    public int distanceB;
    public bool isUnlocked;
    public string Message;
}
