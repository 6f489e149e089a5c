namespace DallaVo.Ui
{
    /// <summary>
    /// Represents text anchor values.
    /// </summary>
    public class UiDataStorageNodeTextAnchorValue : UiDataStorageNodeEnumerationValue<UnityEngine.TextAnchor>
    {
    }
}
