/*
 * Provides an observable portrait sprite for a character's appearance, sex and name.
 */
using System;
using UnityEngine;

public interface IPhotoStudioService : IService
{
    IObservable<Sprite> GetSpriteFor(CharacterVisualData characterVisualData, CustomerSex customerSex, string name);
}
