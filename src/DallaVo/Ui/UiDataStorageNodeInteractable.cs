namespace DallaVo.Ui
{
    /// <summary>
    /// Base of the nodes that can be pressed.
    /// </summary>
    public class UiDataStorageNodeInteractable : UiDataStorageNode
    {
    }
}
