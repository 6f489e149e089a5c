/*
 * Exposes a serialized UI data storage asset read-only through UiAsset.
 */
using DallaVo.Ui;
using UnityEngine;

namespace DallaVo.Ui
{
    public class UiDataStorageLoader : UnityBehaviour
    {
        [SerializeField]
        private UiDataStorageAsset asset;

        public UiDataStorageAsset UiAsset => asset;
    }
}
