namespace DallaVo.Reflection
{
    /// <summary>
    /// A reflection query, whose result is cached by the attribute helper.
    /// </summary>
    public interface IReflectionTypeQuery
    {
        IReflectionTypeResult result { get; }
    }
}
