/*
 * Implements the event system's drag handler with an empty body, while its parameterless OnDrag,
 * OnDown and OnUp methods only print a log line.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DrugableObject : MonoBehaviour, IEventSystemHandler, IDragHandler {

    public void OnDrag(PointerEventData eventData) {
    }

    public void OnDrag() {
        print("OnDrag");
    }

    public void OnDown() {
        print("OnDown");
    }

    public void OnUp() {
        print("OnUp");
    }
}
