/*
 * Inspector-edited asset listing the colour, body-shape and material options used to customize
 * characters, split into male, female, staff, trainer and apron variants.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterCustomization", menuName = "Settings/CharacterCustomization")]
public class CharacterCustomizationSettings:GymWorld.Settings
{
/// <summary>
/// Skin tones are plain floats, unlike the Color arrays used for clothes and hair.
/// </summary>
public float[] SkinColors;
public Color[] ClothesColors;
public Color[] RegularClothesColor;
public Color[] HairColors;
public Color StaffColor;
public float[] BodyShapes;
public Material[] MaleBodyMaterial;
public Material[] MalеGlovesBodyMaterial;
public Material[] MalеShortsAndHoodBodyMaterial;
public Material[] FemaleBodyMaterial;
public Material[] FemaleSportyBodyMaterial;
public Material[] FemaleLongsleevesBodyMaterial;
public Material ApronМaleМаterial;
public Material ApronFemaleМаterial;
public Material StaffMaleMaterial;
public Material StaffFemaleMaterial;
public Material TrainerMaleMaterial;
public Material TrainerFemaleMaterial;
public int FaceBeardsHairCount = 5;
[Tooltip("The bigger the index the higher chance of beardless roll")] public int FaceBearlessIndexCount = 2;
}
