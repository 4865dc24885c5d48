/*
 * Service for the headhunter window, with reactive open and dialog-open flags, the active staff
 * hire option, and a call that opens the option at an index.
 */
using System;
using UniRx;

namespace HeadhunterWidget
{
    public interface IHeadHunterController : IService
    {
        ReactiveProperty<StaffHireOptions> ActiveItem { get; }        
        ReactiveProperty<bool> IsOpened { get; set; }
        ReactiveProperty<bool> IsDialogOpened { get; set; }

        void OpenHeadhunterItemOptionAt(Int32 index);
    }
}
