namespace DallaVo.Ui
{
    /// <summary>
    /// Node standing for an on or off switch.
    /// </summary>
    public class UiDataStorageNodeSwitch : UiDataStorageNodeInteractable
    {
    }
}
