// Stand-in only: the host's part for the UI, what a user does with the pointer and the keyboard.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>Clicks the button: invokes onClick if the user can reach it. Returns whether it did.</summary>
        public static bool Click(Button button)
        {
            if (!CanOperate(button))
            {
                return false;
            }

            button.onClick.Invoke();
            return true;
        }

        /// <summary>Clicks the toggle: flips isOn if the user can reach it. Returns whether it did.</summary>
        public static bool Click(Toggle toggle)
        {
            if (!CanOperate(toggle))
            {
                return false;
            }

            toggle.isOn = !toggle.isOn;
            return true;
        }

        /// <summary>Drags the slider's handle to the value if the user can reach it. Returns whether it did.</summary>
        public static bool Slide(Slider slider, float value)
        {
            if (!CanOperate(slider))
            {
                return false;
            }

            slider.value = value;
            return true;
        }

        /// <summary>Picks the option at the index in the dropdown if the user can reach it. Returns whether it did.</summary>
        public static bool Choose(TMP_Dropdown dropdown, int index)
        {
            if (!CanOperate(dropdown))
            {
                return false;
            }

            dropdown.value = index;
            return true;
        }

        /// <summary>
        /// Types the text into the input field, replacing what it held, and ends the edit: onValueChanged (if the
        /// text changed), then onEndEdit. Does nothing if the user can't reach the field. Returns whether it did.
        /// </summary>
        public static bool EndEdit(TMP_InputField inputField, string text)
        {
            if (!CanOperate(inputField))
            {
                return false;
            }

            inputField.text = text;
            inputField.onEndEdit.Invoke(inputField.text);
            return true;
        }

        /// <summary>Ends a drag on the object: every IEndDragHandler component on it gets OnEndDrag.</summary>
        public static void EndDrag(GameObject target)
        {
            PointerEventData eventData = new PointerEventData();
            foreach (IEndDragHandler handler in target.GetComponents<IEndDragHandler>())
            {
                handler.OnEndDrag(eventData);
            }
        }

        /// <summary>
        /// Whether the user can operate the control: it is interactable, active and enabled, no enclosing canvas
        /// group stops interaction or the pointer, and no enclosing canvas is disabled.
        /// </summary>
        private static bool CanOperate(Selectable control)
        {
            if (control == null || !control.isActiveAndEnabled || !control.interactable)
            {
                return false;
            }

            for (Transform t = control.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && (!group.interactable || !group.blocksRaycasts))
                {
                    return false;
                }

                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
