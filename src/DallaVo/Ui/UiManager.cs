using System;
using System.Collections.Generic;
using UnityEngine;

namespace DallaVo.Ui
{
    /// <summary>
    /// Initialises its data storages on awake, shuts them down on destroy, and holds the
    /// localisation converter their nodes use.
    /// </summary>
    public class UiManager : MonoBehaviour
    {
        [SerializeField]
        private List<UiDataStorage> dataStorages = new List<UiDataStorage>();

        /// <summary>
        /// Turns a localisation key into text; set by the game, null shows keys as they are.
        /// </summary>
        public Func<string, string> LocalisationConverter { get; set; }

        protected virtual void Awake()
        {
            foreach (var dataStorage in dataStorages)
            {
                dataStorage.Initialise(this);
            }
        }

        protected virtual void OnDestroy()
        {
            foreach (var dataStorage in dataStorages)
            {
                dataStorage.Shutdown();
            }
        }
    }
}
