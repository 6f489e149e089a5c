using System;
using UnityEngine;

namespace DallaVo.DataManagement
{
    /// <summary>
    /// Scene component holding a data storage asset.
    /// </summary>
    public abstract class DataStorage : MonoBehaviour
    {
        [SerializeField]
        protected DataStorageAsset asset;

        public abstract Type AssetType { get; }
    }
}
