/*
 * Serializable pairing of level-indicator sprites with an array of UpgradeItem entries.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct UpgradeVisuals {            
    public Sprite[] levelIndicators;
    public UpgradeItem[] items;
}
