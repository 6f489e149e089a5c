/*
 * Binds the enumeration selector to TemplateGameManager.ContinueLayout, adding no behaviour.
 */
using UnityEngine;
using DallaVo.Ui;

namespace Template
{
  public class UiDataStorageNodeSelectorContinueLayout : UiDataStorageNodeSelectorEnumeration<TemplateGameManager.ContinueLayout>
  {
  }
}
