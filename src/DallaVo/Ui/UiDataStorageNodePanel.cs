namespace DallaVo.Ui
{
    /// <summary>
    /// Node standing for a panel.
    /// </summary>
    public class UiDataStorageNodePanel : UiDataStorageNode
    {
    }
}
