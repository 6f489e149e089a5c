/*
 * Binds a UI data asset to the data storage base type, forwards Initialise and Shutdown to it, and
 * registers itself with UiPanel whenever the editor validates it.
 */
using System;
using DallaVo.DataManagement;
using UnityEngine;

namespace DallaVo.Ui
{
    public class UiDataStorage : DataStorage
    {
        public override Type AssetType => typeof(UiDataStorageAsset);

        public UiDataStorageAsset UiAsset => (UiDataStorageAsset) asset;

        public void Initialise(UiManager manager)
        {
            UiAsset.Initialise(manager);
        }

        public void Shutdown()
        {
            UiAsset.Shutdown();
        }
        
        protected virtual void OnValidate()
        {
            UiPanel.RegisterDataStorage(this);
        }
    }
}
