namespace DallaVo.Ui
{
    /// <summary>
    /// Button that enters text.
    /// </summary>
    public class UiDataStorageNodeTextEntryButton : UiDataStorageNodeButton
    {
    }
}
