/*
 * One row of the competition results list. It shows the placement, names and result, a medal for
 * the top three, and a highlighted background for the player's own entry.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CompetitionResultsWindow
{
    public class CompetitionPlacementViewPresenter : MVC.BaseViewPresenter, ICompetitionPlacementViewPresenter
    {
        [SerializeField]
        private Image Background;

        [SerializeField]
        private Text Placement;

        [SerializeField]
        private Text DisplayName;

        [SerializeField]
        private Text RegularName;

        [SerializeField]
        private Text Result;

        [SerializeField]
        private Image GoldMedalIcon;

        [SerializeField]
        private Image SilverMedalIcon;

        [SerializeField]
        private Image BronzeMedalIcon;

        [SerializeField]
        private Color NormalColor;

        /// <summary>
        /// place is zero-based: 0 shows "1." with only the gold medal, 2 shows "3." with the bronze
        /// medal, and 3 or higher shows the number with every medal hidden.
        /// </summary>
        public void SetPlace(int place)
        {
            Placement.text = $"{place + 1}.";
            bool golden = place == 0;
            bool silver = place == 1;
            bool bronze = place == 2;
            GoldMedalIcon.gameObject.SetActive(golden);
            SilverMedalIcon.gameObject.SetActive(silver);
            BronzeMedalIcon.gameObject.SetActive(bronze);
        }

        public void SetDisplayName(string displayName)
        {
            DisplayName.text = displayName;
        }

        public void SetRegularName(string regularName)
        {
            RegularName.text = regularName;
        }

        public void SetResult(string result)
        {
            Result.text = result;
        }

        /// <summary>
        /// The player's own row is painted white; other rows use the NormalColor set in the
        /// inspector.
        /// </summary>
        public void SetOwn(bool own)
        {
            Background.color = own ? Color.white : NormalColor;
        }
    }
}
