using UnityEngine;

namespace DallaVo.DataManagement
{
    /// <summary>
    /// One node of a data storage asset.
    /// </summary>
    public abstract class DataStorageNode : ScriptableObject
    {
        public DataStorageAsset asset;
        public string customIdentifier;
    }
}
