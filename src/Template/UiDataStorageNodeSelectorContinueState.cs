/*
 * Binds the bitmask enumeration selector to TemplateGameManager.ContinueButton, adding nothing.
 */
using UnityEngine;
using DallaVo.Ui;

namespace Template
{
  public class UiDataStorageNodeSelectorContinueState : UiDataStorageNodeSelectorBitmaskEnumeration<TemplateGameManager.ContinueButton>
  {
  }
}
