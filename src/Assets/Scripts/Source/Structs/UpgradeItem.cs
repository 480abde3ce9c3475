/*
 * Inspector-serializable bundle of a Text, two Images and an array of sprites.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct UpgradeItem {    
    public Text info;
    public Image levelIndicator;
    public Image iconImage;
    public Sprite[] UpgradeIcons;
}
