namespace DallaVo.Ui
{
    /// <summary>
    /// Node standing for a button.
    /// </summary>
    public class UiDataStorageNodeButton : UiDataStorageNodeInteractable
    {
    }
}
