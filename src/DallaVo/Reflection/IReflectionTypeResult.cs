namespace DallaVo.Reflection
{
    /// <summary>
    /// The result of a reflection query.
    /// </summary>
    public interface IReflectionTypeResult
    {
    }
}
