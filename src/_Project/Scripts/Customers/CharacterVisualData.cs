/*
 * Serializable appearance of a character, stored as indices into the
 * CharacterCustomizationSettings arrays that CharacterCustomization reads.
 * GenerateNewCharacterVisualData leaves the outfit flags false.
 */
using System;
using Random = UnityEngine.Random;

[Serializable]
public class CharacterVisualData
{
    public bool IsRegular;
    public bool IsStaff;
    public int SkinColor;
    public int ClothesColor;
    public int HairColor;
    public BodyShapes BodyShape;
    public int BodyMaterial;
    public int Face;
    public bool UsesApronOutfit;
    public bool UsesStaffOutfit;
    public bool UsesTrainerOutfit;

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so every index falls inside its
    /// array. Face uses FaceBeardsHairCount plus FaceBearlessIndexCount for males only. With counts
    /// of 5 and 3, a male gets 0 to 7 and a female 0 to 4.
    /// </summary>
    public static CharacterVisualData GenerateNewCharacterVisualData(bool isRegular, CustomerSex sex, bool isStaff = false)
    {
        var settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<CharacterCustomizationSettings>();
        var male = sex == CustomerSex.Male;
        return new CharacterVisualData
        {
            IsRegular = isRegular,
            IsStaff = isStaff,
            SkinColor = Random.Range(0, settings.SkinColors.Length),
            ClothesColor = Random.Range(0, (isRegular ? settings.RegularClothesColor : settings.ClothesColors).Length),
            HairColor = Random.Range(0, settings.HairColors.Length),
            BodyShape = (BodyShapes)Random.Range(0, settings.BodyShapes.Length),
            BodyMaterial = Random.Range(0, (male ? settings.MaleBodyMaterial : settings.FemaleBodyMaterial).Length),
            Face = Random.Range(0, settings.FaceBeardsHairCount + (male ? settings.FaceBearlessIndexCount : 0))
        };
    }
}

public enum BodyShapes
{
    Normal = 0,
    Athletic = 1
}
