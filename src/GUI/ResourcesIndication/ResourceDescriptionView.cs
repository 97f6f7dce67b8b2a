/*
 * Shows an already formatted amount string for the resource type set in the Inspector, and does no
 * formatting of its own.
 */
using MideRel;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.ResourcesIndication
{
    public class ResourceDescriptionView : MonoBehaviour
    {
        [SerializeField] private ResourceChangeIndicator.ResourceType _resourceType;
        [SerializeField] private Text _resourceAmountField;

        public ResourceChangeIndicator.ResourceType ResourceType
        {
            get { return _resourceType; }
        }

        public void SetAmount(string amountString)
        {
            _resourceAmountField.text = amountString;
        }
    }
}
