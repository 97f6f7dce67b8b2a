/*
 * Shows a tile's at-risk marker. SetAtRiskState picks which single indicator (damage, destroy or
 * occupy) is visible under a shared holder. Open, Close and Half fire the animator triggers for
 * showing, hiding and falling down. Close also switches the holder off half a second after the
 * hide trigger, through a coroutine that the next SetAtRiskState cancels.
 */
using System.Collections;
using BoardKings.Layouts.Tool;
using BoardKings.Utils;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace BoardKings.Layouts.InGame
{
	public class AtRiskController : MonoBehaviour
	{
		#region Serialized fields

		[SerializeField] private GameObject Holder;
		[SerializeField] private GameObject Damage;
		[SerializeField] private GameObject Destroy;
		[SerializeField] private GameObject Occupy;
		[SerializeField] private Animator _animator;

        #endregion

        #region Animators

        private static readonly int HideHash = Animator.StringToHash("Hide");
		private static readonly int ShowHash = Animator.StringToHash("Show");
		private static readonly int FallDownHash = Animator.StringToHash("FallDown");

        #endregion

        #region AtRiskController

        public void SetAtRiskState(TileAtRiskStateType type)
		{
			// Cancels a holder deactivation still pending from an earlier Close, so the new state
			// is not hidden half a second later.
			StopAllCoroutines();

			// All three indicators are cleared first, so at most one is active after the switch.
			// An enum value without a case leaves the holder as it was, with no indicator shown.
			Damage.SetActive(false);
			Destroy.SetActive(false);
			Occupy.SetActive(false);

            switch ( type )
            {
                case TileAtRiskStateType.None:
                    ToggleHolder(false);
                           
                    break;
                case TileAtRiskStateType.Damage:
                    ToggleHolder(true);
                    Damage.SetActive(true);
                    break;

                case TileAtRiskStateType.Destroy:
                    ToggleHolder(true);
                    Destroy.SetActive(true);
                    break;

                case TileAtRiskStateType.Occupy:
                    ToggleHolder(true);
                    Occupy.SetActive(true);
                    break;
            }
        }

        private void ToggleHolder(bool enable)
        {
            GameObjectUtils.SafeSetActive(Holder, enable);
        }

		public void Open()
		{
			_animator.SetTrigger(ShowHash);
		}

        public void Close()
        {
            // StartCoroutine cannot run on an object inactive in the hierarchy, so Close does
            // nothing while the marker is hidden.
            if ( !gameObject.activeInHierarchy )
            {
                return;
            }

            _animator.SetTrigger(HideHash);            
            StartCoroutine(DesActivateHolder());
        }

        public void Half()
        {
            _animator.SetTrigger(FallDownHash);
        }

        private IEnumerator DesActivateHolder()
        {
            yield return new WaitForSeconds(0.5f);

            Holder.SetActive(false);
        }
        #endregion
    }
}
