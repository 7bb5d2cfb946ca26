/*
 * Lets the Escape key, which Android's back button sends, click one registered button. The target
 * is static, so all handlers share it: Awake sets it to this handler's defaultButton and
 * RegisterActionButton replaces it. Nothing happens when it is null or not active and enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VeltaRo
{
    public class AndroidBackButtonHandler : MonoBehaviour
    {
        public static Button ActionButton;
        public Button defaultButton;

        private void Awake()
        {
            ActionButton = defaultButton;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonPressed();
            }
        }

        private void OnBackButtonPressed()
        {
            if (ActionButton != null && ActionButton.isActiveAndEnabled)
            {
                ActionButton.onClick.Invoke();
            }
        }

        public void RegisterActionButton(Button btn)
        {
            ActionButton = btn;
        }
    }
}
