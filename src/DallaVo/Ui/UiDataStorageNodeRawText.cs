namespace DallaVo.Ui
{
    /// <summary>
    /// Node standing for a text shown as it is, not localised.
    /// </summary>
    public class UiDataStorageNodeRawText : UiDataStorageNode
    {
    }
}
