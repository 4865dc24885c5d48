/*
 * Positions for staff, customer and fruit cup, plus animator control: SetCustomerSex turns on the
 * bool named after the sex and turns off its opposite.
 */
using UnityEngine;

public class BarView : MonoBehaviour
{

    public Transform StaffPos;
    public Transform CustomerPos;
    public Transform FruitsCup;
    [SerializeField]
    private Animator Animator;

    public void TriggerStraddle() {
        if (Animator != null) {
            Animator.SetTrigger("Straddle");
        }
    }

    public void SetCustomerSex(CustomerSex sex) {
        Animator.SetBool(sex.ToString(), true);
        Animator.SetBool(sex.GetOpposite().ToString(),false);
    }
}
