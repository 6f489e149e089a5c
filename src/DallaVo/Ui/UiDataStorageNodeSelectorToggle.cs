namespace DallaVo.Ui
{
    /// <summary>
    /// Selects content by an on or off state.
    /// </summary>
    public class UiDataStorageNodeSelectorToggle : UiDataStorageNode
    {
    }
}
