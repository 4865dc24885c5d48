/// <summary>
/// Input handler kinds with implicit values. Null aliases None at 0, so BeautyDrag is 1 and
/// RoomEditorWorkspace is 18.
/// </summary>
public enum InputModulePriority
{
    None,
    Null = None,
    /// <summary>
    /// Inserting a member here shifts every later number.
    /// </summary>
    BeautyDrag,
    StrengthClick,
    SpeedFloatyClick,
    SpeedGameStartClick,
    RegularGoto,
    SelectEntity,
    SelectPersonalTrainer,
    UseEntity,
    SelectRegular,
    CollectCoins,
    SpeedUpUsage,
    CameraDrag,
    PickUpEntity,
    ObjectDrag,
    CameraZoom,
    CameraRotate,
    InputCleanup,
    RoomEditorWorkspace
}
