/*
 * Binds the enumeration selector to BaseTemplateGameManager.GdprMode, adding no behaviour.
 */
using UnityEngine;
using DallaVo.Ui;

namespace Template
{
  public class UiDataStorageNodeSelectorGdprMode : UiDataStorageNodeSelectorEnumeration<BaseTemplateGameManager.GdprMode>
  {
  }
}
