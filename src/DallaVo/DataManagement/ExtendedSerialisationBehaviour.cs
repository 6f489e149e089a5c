namespace DallaVo.DataManagement
{
    /// <summary>
    /// Holds the serialisation settings that a data storage asset gives.
    /// </summary>
    public static class ExtendedSerialisationBehaviour
    {
        public interface ISerialisationControl
        {
            bool AllowPrefabReferences { get; }
            bool AllowNodeReferences { get; }
            bool Persistent { get; }
        }
    }
}
