namespace DallaVo.Ui
{
    /// <summary>
    /// Node standing for an animation.
    /// </summary>
    public class UiDataStorageNodeAnimate : UiDataStorageNode
    {
    }
}
