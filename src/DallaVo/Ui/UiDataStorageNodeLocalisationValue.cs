using System;
using UnityEngine;

namespace DallaVo.Ui
{
    /// <summary>
    /// Localisation key, made into text by a converter when initialised.
    /// </summary>
    public class UiDataStorageNodeLocalisationValue : UiDataStorageNode
    {
        [SerializeField]
        private string key;

        private string text;

        public bool Assigned => !string.IsNullOrEmpty(key);
        public object AssignedValue => text;
        public string AssignedText => text;

        /// <summary>
        /// Without a converter or a key, the key itself is the text.
        /// </summary>
        public void Initialise(Func<string, string> converter)
        {
            text = converter != null && Assigned ? converter(key) : key;
        }
    }
}
