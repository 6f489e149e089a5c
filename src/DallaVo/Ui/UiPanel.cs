using System.Collections.Generic;
using UnityEngine;

namespace DallaVo.Ui
{
    /// <summary>
    /// Interface panel that keeps its raycasters, plus a registry of every data storage.
    /// </summary>
    public class UiPanel : MonoBehaviour
    {
        private static readonly List<UiDataStorage> dataStorages = new List<UiDataStorage>();

        private readonly List<GraphicRaycaster> raycasters = new List<GraphicRaycaster>();

        public static IReadOnlyList<UiDataStorage> DataStorages => dataStorages;

        public IReadOnlyList<GraphicRaycaster> Raycasters => raycasters;

        /// <summary>
        /// Keeps each storage once.
        /// </summary>
        public static void RegisterDataStorage(UiDataStorage dataStorage)
        {
            if (!dataStorages.Contains(dataStorage))
            {
                dataStorages.Add(dataStorage);
            }
        }

        public void OnRaycasterAdded(GraphicRaycaster raycaster)
        {
            raycasters.Add(raycaster);
        }

        public void OnRaycasterRemoved(GraphicRaycaster raycaster)
        {
            raycasters.Remove(raycaster);
        }
    }
}
