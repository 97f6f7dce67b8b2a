/*
 * Drives one perk card. Initialize sets the picture, number, what and why labels from a perk pack
 * and the given texts, activates the card and resets its animator. Appear, Hide and Enlarge only
 * fire animator triggers, so when they follow Initialize they start from that reset state.
 */
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using GameObjectUtils = BoardKings.Utils.GameObjectUtils;

namespace BoardKings.GUI.LevelUp
{
    using UnityEngine;
    using UnityEngine.UI;    

    public class PerkUIDriver : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private Image _perkPicture;
        [SerializeField] private Text _perkWhatNumberLabel;
        [SerializeField] private Text _perkWhatLabel;
        [SerializeField] private Text _perkWhyLabel;

        private readonly int HideHash = Animator.StringToHash("Hide");
        private readonly int ChooseHash = Animator.StringToHash("Choose");
        private readonly int AppearHash = Animator.StringToHash("Appear");

        public void Initialize(LevelUpRewardPanelView.PerkPack perkPack, 
                               Color? whatNumberColor = null, string whatNumberText = null,
                               string whatText = null, string whyText = null)
        {
            _perkPicture.sprite = perkPack.Sprite;
            // SetNativeSize sizes the image to its sprite's pixel size, so sprites of different
            // sizes change the card's layout.
            _perkPicture.SetNativeSize();
            _perkWhatNumberLabel.text = whatNumberText;
            _perkWhatLabel.text = whatText;
            _perkWhyLabel.text = whyText;
            // A null colour falls back to the pack's why colour.
            _perkWhatNumberLabel.color = whatNumberColor != null ? whatNumberColor.Value : perkPack.whyColor;
            _perkWhyLabel.color = perkPack.whyColor;

            gameObject.SafeSetActive(true);
            // Rebind and Update(0) after activation make each reuse of the card start from the
            // default pose.
            _animator.Rebind();
            _animator.Update(0);
        }

        public void Appear()
        {
            _animator.SetTrigger(AppearHash);
        }

        public void Hide()
        {
            _animator.SetTrigger(HideHash);
        }

        public void Enlarge()
        {
            _animator.SetTrigger(ChooseHash);
        }
    }
}
