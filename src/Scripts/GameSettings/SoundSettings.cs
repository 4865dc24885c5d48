/*
 * Player prefabs and clip lists for music and effects. Music volume is capped between 0 and 1, and
 * the cross-fade duration is limited to 0.1 to 3.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Sound", menuName = "Settings/Sound")]
public class SoundSettings : GymWorld.Settings
{
    [Header("Prefabs")]
    public GameObject BgmPlayer;
    public GameObject SfxPlayer;

    [Header("Sound Files")]
    public Sound[] AllBgm;
    public Sound[] AllSfx;

    [Header("Settings")]
    [Range(0f, 1f)]
    public float MaxBgmVolume = 0.5f;
    [Range(0.1f, 3f)]
    public float CrossFadeDuration = 2f;
}
