/*
 * A player info bar that opens and closes through animator triggers and shows a player's name,
 * score and key count. The avatar arrives asynchronously through a sprite callback on a loader
 * obtained per player. It also scales itself by the inverse of the canvas manager's golden aspect
 * ratio.
 */
namespace BoardKings.EngageButton
{
	using global::Utils.GUI;
	using Player;
	using Player.Profile;
	using Services;
	using UnityEngine;
	using UnityEngine.UI;
	using Utils;

	public class AmandaBar : MonoBehaviour, IScreenUIAdjustable
	{
		[SerializeField]
		private Animator _animator;

		[SerializeField]
		private Text _carrotsText;

		[SerializeField]
		private Text _scoreText;

		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Image _flatAvatarImage;

		private IProfilePictureLoader _profilePictureLoader;

		/// <summary>
		/// Trigger names are hashed once and shared by every instance.
		/// </summary>
		private static readonly int AnimatorTriggerOpen = Animator.StringToHash(name: "Open");
		private static readonly int AnimatorTriggerClose = Animator.StringToHash(name: "Close");

		public void Open() {
			_animator.SetTrigger(AnimatorTriggerOpen);
		}

		public void Close() {
			_animator.SetTrigger(AnimatorTriggerClose);
		}

		public void SetData(MinglePlayer player, IProfilePictureProvider profilePictureProvider) {
			if (_profilePictureLoader != null) {
				// Detaches the previous loader's callback, so a sprite that arrives late for the
				// previous player cannot overwrite the new player's avatar.
				_profilePictureLoader.UpdateSprite = null;
			}
			var profilePictureLoader = profilePictureProvider.GetProfilePictureLoader(player);
			profilePictureLoader.UpdateSprite = ApplySprite;
			_profilePictureLoader = profilePictureLoader;
			
			_nameText.text = player.Name;
			_scoreText.text = StringFormattingUtils.GetCommaCurrency(player.Score);
			// The carrots label shows the player's Keys resource count.
			_carrotsText.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(player.Resources.Keys);
		}
		
		private void ApplySprite(Sprite sprite) {
			_flatAvatarImage.sprite = sprite;
		}

		public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager) {
			// With a golden aspect ratio of 1.25, the bar scales to 0.8 on x and y, and z stays at
			// 1.
			var uiScaleFactor = 1f / canvasScreenManager.GoldenAspectRatio;
			transform.localScale = new Vector3(uiScaleFactor, uiScaleFactor, z: 1); 
		}
	}
}
