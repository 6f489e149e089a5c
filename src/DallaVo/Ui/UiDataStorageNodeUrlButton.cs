/*
 * A button node that holds a URL plus optional localised display and title texts. FormattedText
 * fills {url} and {title} placeholders in the display text. OnPressed notifies listeners through
 * three events and can then open the URL. OnInitialise and RemapReferences keep both text nodes in
 * step with the base node.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DallaVo.Ui
{
	public class UiDataStorageNodeUrlButton : UiDataStorageNodeInteractable 
	{
		private Regex regex = new Regex(@"\{(.*?)\}");
		
		public UiDataStorageNodeLocalisationValue displayText;

        public UiDataStorageNodeLocalisationValue titleText;

		public string Url => url;
		
		public string Title 
		{ 
			get
			{
                // Falls back to the raw URL when no title text is assigned.
                if (titleText != null && titleText.Assigned)
                {
                    return (string)titleText.AssignedValue;
                }

                return Url;
			}
		}

        public override void OnInitialise()
        {
            base.OnInitialise();

            displayText.Initialise(LocalisationConverter);
            titleText.Initialise(LocalisationConverter);
        }

        public override void RemapReferences(ReferenceMap referenceMap)
        {
            base.RemapReferences(referenceMap);

            displayText = referenceMap.Remap(displayText);
            titleText = referenceMap.Remap(titleText);
        }
		
		public string FormattedText
		{
			get
			{
				// For example, the display text "Visit {title}" with the title "Docs" becomes
				// "Visit Docs". Unknown placeholders such as {name} are left as written.
				if (displayText != null && displayText.Assigned && !string.IsNullOrEmpty(displayText.AssignedText))
				{
					try
					{
						var formattedText = displayText.AssignedText;
						
						// Match walks the string it started on, and Replace swaps every
						// occurrence, so a repeated placeholder is replaced at its first match.
						for (Match match = regex.Match(formattedText); match.Success; match = match.NextMatch())
						{
							var find = match.Groups[1].Value;
							
							switch (find)
							{
                                case "url":
                                    formattedText = formattedText.Replace("{" + find + "}", Url);
                                    break;
                                case "title":
                                    formattedText = formattedText.Replace("{" + find + "}", Title);
                                    break;
                            }
						}

						return formattedText;
					}
					catch
					{
						// Don't really care if formatting fails
					}

				}
				
				// Reached when the display text is missing or empty, or when formatting throws.
				return url;
			}
		}

		/// <summary>
		/// When set, OnPressed also hands the URL to the operating system after all events have
		/// fired.
		/// </summary>
		[SerializeField]
		private bool openUrl = false;
		
		[SerializeField]
		private string url = default;
		
		public event Action pressedAction;

        public event Action<UiDataStorageNodeUrlButton> pressedActionShared;

        public event Action<string> pressedActionWithData;
		
		public virtual void OnPressed(PointerEventData data)
		{
			if (pressedAction != null)
			{
				pressedAction();
			}

			if (pressedActionShared != null)
			{
				pressedActionShared(this);
			}

			if (pressedActionWithData != null)
			{
				// Passes the raw url, not FormattedText.
				pressedActionWithData(url);
			}

			if (openUrl)
			{
				Application.OpenURL(url);
			}
		}
	}
}
