/*
 * Applies a CharacterVisualData to a character model, turning each stored index into a material,
 * colour or scale from CharacterCustomizationSettings.
 */
using UnityEngine;

public class CharacterCustomization : MonoBehaviour
{
    [SerializeField] private Renderer Body;
    [SerializeField] private Renderer Hair;

    public void Customize(CharacterVisualData visualData, CustomerSex sex)
    {
        var settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<CharacterCustomizationSettings>();

        Body.sharedMaterial = (sex == CustomerSex.Male ? settings.MaleBodyMaterial : settings.FemaleBodyMaterial)[visualData.BodyMaterial];
        // Reading Body.material gives this renderer its own material instance, so the colours set
        // here leave the shared material asset unchanged.
        Body.material.SetFloat("_SkinColor", settings.SkinColors[visualData.SkinColor]);
        Body.material.SetColor("_ClothesColor", visualData.IsStaff ? settings.StaffColor : (visualData.IsRegular ? settings.RegularClothesColor : settings.ClothesColors)[visualData.ClothesColor]);
        Hair.material.color = settings.HairColors[visualData.HairColor];
        transform.localScale = new Vector3(settings.BodyShapes[(int)visualData.BodyShape], 1f, settings.BodyShapes[(int)visualData.BodyShape]);
    }
}
