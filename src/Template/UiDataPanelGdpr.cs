/*
 * Declares public references to the consent panel's buttons, switches, text fields, link buttons
 * and selectors, plus default captions. It adds no logic of its own to UiDataStorageNodePanel.
 */
using UnityEngine;
using DallaVo.Ui;

namespace Template
{
  public class UiDataPanelGdpr : UiDataStorageNodePanel
  {
    /// <summary>
    /// Uses the selector subclass bound to BaseTemplateGameManager.GdprMode values.
    /// </summary>
    public UiDataStorageNodeSelectorGdprMode modeSelector;
    public UiDataStorageNodeAnimate fadeAnimate;
    public UiDataStorageNodeButton acceptButton, rejectButton, closeButton, settingsButton;
    public UiDataStorageNodeSwitch ageSwitch, analyticsSwitch, adsSwitch;
    public UiDataStorageNodeButton informationButton, forgetButton, accessButton, backButton;
    public UiDataStorageNodeText accessTitleText;
    public UiDataStorageNodeTextEntryButton nameButton;
    public UiDataStorageNodeRawText nameText;
    public UiDataStorageNodeTextEntryButton emailButton;
    public UiDataStorageNodeRawText emailText;
    public UiDataStorageNodeButton sendButton;
    public UiDataStorageNodeRawText idfaText;
    public UiDataStorageNodeUrlButton policyButton;
    public UiDataStorageNodeUrlButton partnerButton;
    public UiDataStorageNodeUrlButton iosResetButton;
    public UiDataStorageNodeUrlButton androidResetButton;
    public UiDataStorageNodeSelectorToggle limitedSelector;
    public UiDataStorageNodeSelectorDevice deviceSelector;
    /// <summary>
    /// These initialisers are only defaults, because Unity serializes public string fields. Values
    /// set in the Inspector replace them.
    /// </summary>
    public string webClose = "Close";
    public string accessTitle = "Access my data";
    public string deleteTitle = "Delete my data";
  }
}
