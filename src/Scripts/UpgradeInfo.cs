/*
 * Price and strength tables per upgrade, indexed by current level; a cost entry is the price of
 * moving up from that level.
 */
using UnityEngine;

public static class UpgradeInfo {

	/// <summary>
	/// Four magnet entries cover levels 0 to 3; any other index throws IndexOutOfRangeException.
	/// </summary>
	static float[] Magnet_Powers = new float[]{0.5f, 0.7f, 0.9f, 1.1f};
	static int[] MagnetCosts = new int[]{2500, 5000, 10000, 10000000};

	static int[] Multiplier_Powers = new int[]{1, 2, 3, 4};
	static int[] MultiplierCosts = new int[]{5000, 10000, 20000};

	static int[] JumpSpeedCosts = new int[]{2000, 6000, 10000};

    public static float GetMagnetPower(int level){
        return Magnet_Powers[level];
    }

	public static int GetMagnetCost(int level){
		return MagnetCosts[level];
	}

    public static float GetMultiplierPower(int level){
        return Multiplier_Powers[level];
    }

	public static int GetMultiplierCost(int level){
		return MultiplierCosts[level];
	}

	public static int GetJumpSpeedCost(int level){
		return JumpSpeedCosts[level];
	}
}
