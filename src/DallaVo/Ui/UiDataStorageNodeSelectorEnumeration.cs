/*
 * Keeps one serialised enumeration value and tests other values against it; the bitmask subclass
 * overrides the test to match any shared flag.
 */
using System;
using UnityEngine;

namespace DallaVo.Ui
{
    /// <summary>
    /// Selects content by one value of an enumeration.
    /// </summary>
    public class UiDataStorageNodeSelectorEnumeration<TEnum> : UiDataStorageNode where TEnum : struct, Enum
    {
        [SerializeField]
        private TEnum selected;

        public TEnum Selected
        {
            get => selected;
            set => selected = value;
        }

        /// <summary>
        /// Here only an exact match counts, so with Selected set to Double, Double matches and
        /// Single does not.
        /// </summary>
        public virtual bool IsSelected(TEnum value)
        {
            return selected.Equals(value);
        }
    }
}
