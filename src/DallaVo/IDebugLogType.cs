namespace DallaVo
{
    /// <summary>
    /// Marks a type whose messages are debug logged.
    /// </summary>
    public interface IDebugLogType
    {
    }
}
