/*
 * Makes a back-button press act like a click: it sends a submit event to the required Button. One
 * EventSystem, found by the first Awake, is shared by every instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Evergreen.Interaction.BackButton
{
    [RequireComponent(typeof(Button))]
    public class BackButtonConnector : BackButtonHandler
    {
        static EventSystem eventSystem;

        void Awake()
        {
            // The field is static, so only the first instance searches the scene.
            if (eventSystem == null)
                eventSystem = FindObjectOfType<EventSystem>();
        }

        protected override void HandleBackButtonClicked()
        {
            ExecuteEvents.Execute(GetComponent<Button>().gameObject, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
        }
    }
}
