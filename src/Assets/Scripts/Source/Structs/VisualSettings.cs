/*
 * Serializable bundle of sprites, prefabs, UI texts and audio clips assigned in the Inspector; the
 * Space attributes only add vertical gaps between fields.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct VisualSettings {
    public Sprite[] planetSprites;
    public GameObject[] atoms;
    public GameObject FireBall;
    public GameObject ShootingStar;
    [Space(5)]
    public UpgradeVisuals upgradeVisuals;
    [Space(5)]
    public Text MetersText;
    public Text AtomsText;
    [Space(10)]
    public AudioClip[] atomSounds;
    public AudioClip JumpSound;
}
