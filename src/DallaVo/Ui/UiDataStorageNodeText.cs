namespace DallaVo.Ui
{
    /// <summary>
    /// Node standing for a text.
    /// </summary>
    public class UiDataStorageNodeText : UiDataStorageNode
    {
    }
}
