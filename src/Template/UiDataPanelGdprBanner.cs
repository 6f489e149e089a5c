/*
 * Banner variant of the consent panel, with only close and settings buttons.
 */
using UnityEngine;
using DallaVo.Ui;

namespace Template
{
  public class UiDataPanelGdprBanner : UiDataStorageNodePanel
  {
    public UiDataStorageNodeButton closeButton, settingsButton;
  }
}
