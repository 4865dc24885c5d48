/*
 * Serializable pair of a name and an audio clip; as a serializable struct with public fields, it
 * can be edited in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public struct Sound
{
    public string Name;
    public AudioClip SoundFile;
}
