using System;
using UnityEngine;

namespace DallaVo.Ui
{
    /// <summary>
    /// Node holding one value of an enumeration.
    /// </summary>
    public class UiDataStorageNodeEnumerationValue<TEnum> : UiDataStorageNode where TEnum : struct, Enum
    {
        [SerializeField]
        private TEnum value;

        public TEnum Value
        {
            get => value;
            set => this.value = value;
        }
    }
}
