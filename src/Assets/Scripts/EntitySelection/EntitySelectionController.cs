/*
 * Drives the selection info panels. Select hides all three presenters for a null model. Otherwise
 * it takes ownership of the model, highlights it, shows the panel matching the entity's type and
 * fills that panel. The model and its TimeLeft subscription share one CompositeDisposable, which
 * is cleared at the start of every Select. As a result, a new selection disposes the previous
 * model, which also clears its decoration aura. The constructor calls Select(null) so the panels
 * start hidden.
 */
using System;
using UniRx;
using UnityEngine;

namespace EntitySelection
{
    public class EntitySelectionController : IEntitySelectionController, IService
    {
        private readonly CompositeDisposable _disposables;

        private readonly IEquipmentViewPresenter _equipmentViewPresenter;
        private readonly IFurnitureViewPresenter _furnitureViewPresenter;
        private readonly IDecorationViewPresenter _decorationViewPresenter;

        public EntitySelectionController(IEquipmentViewPresenter equipmentViewPresenter, IFurnitureViewPresenter furnitureViewPresenter, IDecorationViewPresenter decorationViewPresenter)
        {
            _equipmentViewPresenter = equipmentViewPresenter;
            _furnitureViewPresenter = furnitureViewPresenter;
            _decorationViewPresenter = decorationViewPresenter;

            _disposables = new CompositeDisposable();

            Select(null);
        }

        public void Select(EntityModel model)
        {
            // Clear disposes the previous model and subscriptions before anything new is added.
            // Without it, time strings from an old selection would keep reaching the presenter.
            _disposables.Clear();

            if (model == null)
            {
                _equipmentViewPresenter.Show(false);
                _furnitureViewPresenter.Show(false);
                _decorationViewPresenter.Show(false);
                return;
            }

            // Owned here from now on, so the next Select disposes it.
            _disposables.Add(model);

            model.Highlight();

            var entity = model.Entity;

            var gymEquipment = entity as GymEquipment;
            var furniture = entity as Furniture;
            var decoration = entity as Decoration;

            _equipmentViewPresenter.Show(gymEquipment != null);
            _furnitureViewPresenter.Show(furniture != null);
            _decorationViewPresenter.Show(decoration != null);

            // Only the first matching branch fills a panel. Gym equipment is tested before
            // furniture and decorations.
            if (gymEquipment != null)
            {
                PopulateDataForEntity(_equipmentViewPresenter, gymEquipment);
                PopulateDataForEquipment(_equipmentViewPresenter, model);
                PopulateDataForGymEquipment(gymEquipment);
            }
            else if (furniture != null)
            {
                PopulateDataForEntity(_furnitureViewPresenter, furniture);
                PopulateDataForEquipment(_furnitureViewPresenter, model);
                PopulateFurnitureView(furniture);
            }
            else if (decoration != null)
            {
                PopulateDataForEntity(_decorationViewPresenter, decoration);
                PopulateDecorationView(decoration);
            }
        }

        private void PopulateDataForEntity(IPhysicalEntityViewPresenter viewPresenter, IPurchasable purchasable)
        {
            viewPresenter.SetName(purchasable.GetName().ToUpper());
        }

        private void PopulateDataForEquipment(IEquipmentViewPresenter viewPresenter, EntityModel model)
        {
            // A hard cast: this throws InvalidCastException if the entity is not Equipment.
            var equipment = (Equipment)model.Entity;
            var stamina = equipment.Usable.StaminaChange;
            var gymEquipment = equipment as GymEquipment;

            // Tied to _disposables, so updates stop at the next Select.
            model.TimeLeft.Subscribe(viewPresenter.SetTimeUse).AddTo(_disposables);
            // Positive values get an explicit plus sign: 5 becomes "+5", -3 stays "-3" and 0 stays
            // "0".
            viewPresenter.SetStamina(stamina.Value > 0 ? "+" + stamina.Value : stamina.Value.ToString(), stamina.Type.GetTierColor());
            // Left blank for equipment that is not GymEquipment, such as furniture.
            viewPresenter.SetStat(gymEquipment != null ? gymEquipment.CompetitionStat.ToString().ToUpper() : string.Empty);
        }

        private void PopulateDataForGymEquipment(GymEquipment gymEquipment)
        {
            _equipmentViewPresenter.SetCoinReward(gymEquipment.CoinRewardOnUse.ToString());
        }

        private void PopulateFurnitureView(Furniture furniture)
        {
            _furnitureViewPresenter.SetFurnitureFlavour(furniture.Flavour.ToString().ToUpper());
            // Stays zero unless the chosen consumable is DrinksDiscount.
            float retentionBonus = 0f;

            IConsumableTracker consumableTracker = Singleton<ServiceLocator>.Instance.GetService<IConsumableTracker>();

            if(consumableTracker.ChosenConsumableType.Value == ConsumableType.DrinksDiscount)
            {
                retentionBonus = (consumableTracker.GetChosenConsumable() as DrinksDiscount).GetFurnitureRetentionBonus();
            }

            // The bonus adds to the base chance. For example, a chance of 20 plus a bonus of 5
            // displays "25%".
            _furnitureViewPresenter.SetRetention((furniture.RetentionChance + retentionBonus).ToString() + '%');
        }

        private void PopulateDecorationView(Decoration decoration)
        {
            // Scales Range by the collision-to-world factor and appends "m".
            _decorationViewPresenter.SetDecorationRadius((decoration.Range * CollisionMatrix.COLLISION_TO_WORLD).ToString() + 'm');
            _decorationViewPresenter.SetDecorationType(decoration.Type.ToString());
            // The "0.00" format always gives two decimals, so 1.5 shows as "1.50".
            _decorationViewPresenter.SetDecorationBonus(decoration.Bonus.ToString("0.00"));
        }
    }
}
