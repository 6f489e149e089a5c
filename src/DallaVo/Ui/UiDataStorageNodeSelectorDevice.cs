namespace DallaVo.Ui
{
    /// <summary>
    /// Selects content by the device.
    /// </summary>
    public class UiDataStorageNodeSelectorDevice : UiDataStorageNode
    {
    }
}
