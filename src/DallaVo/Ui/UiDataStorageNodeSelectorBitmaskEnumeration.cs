using System;

namespace DallaVo.Ui
{
    /// <summary>
    /// Selects content by every flag that the selected value holds.
    /// </summary>
    public class UiDataStorageNodeSelectorBitmaskEnumeration<TEnum> : UiDataStorageNodeSelectorEnumeration<TEnum> where TEnum : struct, Enum
    {
        public override bool IsSelected(TEnum value)
        {
            return (Convert.ToInt64(Selected) & Convert.ToInt64(value)) != 0;
        }
    }
}
