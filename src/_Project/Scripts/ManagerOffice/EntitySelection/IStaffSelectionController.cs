/*
 * Service that selects a staff member through its StaffModel, the single input it takes.
 */
using UniRx;

namespace EntitySelection
{
    public interface IStaffSelectionController : IService
    {
        void Select(StaffModel staffModel);
    }
}
