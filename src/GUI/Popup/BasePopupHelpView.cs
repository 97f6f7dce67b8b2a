/*
 * Drives a paged help popup in which each page is an Animator and only one page is shown at a
 * time, with next and previous buttons, page markers and optional auto-advance. To change page,
 * the incoming or outgoing page is moved under a temp container and a Prev or Next trigger is
 * fired on the shared content animator. When that animator enters its BasicAnimationState,
 * OnContentTransitionEnd hides every page but the current one and moves it back under the main
 * container. PageAnimations and _pageMarkers are indexed by page, so each needs at least as many
 * entries as _pages.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Utils.Animation;

namespace BoardKings.GUI.Popup
{
	public abstract class BasePopupHelpView : PopupView
	{
		private static readonly int PrevAnimationHash = Animator.StringToHash("Prev");
		private static readonly int NextAnimationHash = Animator.StringToHash("Next");
		private static readonly int DefaultPageAnimation  = Animator.StringToHash("Default");
		private static readonly int ReplayPageHash = Animator.StringToHash("Replay");

		[SerializeField]
		private Animator[] _pages;
		[SerializeField]
		private bool _autoPage = false;
		[SerializeField]
		private Animator _contentAnimator;
		[SerializeField]
		private Transform _mainContainer;
		[SerializeField]
		private Transform _tempContainer;
		[SerializeField]
		private Button _nextButton;
		[SerializeField]
		private Button _prevButton;

		[SerializeField]
		private Image[] _pageMarkers;
		[SerializeField]
		private Color _pageMarkerEnabledColor;
		[SerializeField]
		private Color _pageMarkerDisabledColor;
		
		private int _currPageIndex;
		private BasicAnimationState _animationBehaviour;

		private Coroutine _autoPageRoutine;

		protected abstract int[] PageAnimations { get; }

		protected override void OnShown()
		{
			base.OnShown();
			ResetView();

			// GetBehaviour returns null when the content animator has no BasicAnimationState, and
			// then OnContentTransitionEnd is never hooked up, so pages are not cleaned up after
			// transitions.
			_animationBehaviour = _contentAnimator.GetBehaviour<BasicAnimationState>();
			if (_animationBehaviour != null)
			{
				_animationBehaviour.EnterSignal.AddListener(OnContentTransitionEnd);
			}
		}
		
		protected override void OnClosed()
		{
			base.OnClosed();

			if (_animationBehaviour != null)
			{
				_animationBehaviour.EnterSignal.RemoveListener(OnContentTransitionEnd);
			}
		}

		private void ResetView()
		{
			_currPageIndex = 0;
			// Only the first page is reparented here; SetPagesActiveState then hides the rest, and
			// PlayCurrentState stops any pending auto-page wait.
			_pages[_currPageIndex].transform.SetParent(_mainContainer, false);
			SetPagesActiveState();
			SetButtonsInteractability();
			
			PlayCurrentState();
		}

		private void SetButtonsInteractability()
		{
			// With 3 pages: index 0 gives next on and prev off, index 2 gives next off and prev
			// on.
			_nextButton.interactable = _currPageIndex < _pages.Length - 1;
			_prevButton.interactable = _currPageIndex > 0;
		}

		public void MoveToNextPage()
		{
			// Wraps with modulo, so from index 2 of 3 it goes to 0; the next button is off there,
			// but the auto-page coroutine can still call this on the last page and loop back to
			// the first.
			int nextIndex = (_currPageIndex + 1) % _pages.Length;

			// The outgoing page is left where it is until OnContentTransitionEnd deactivates it
			// and moves the new current page into the main container.
			_pages[nextIndex].transform.SetParent(_tempContainer, false);
			_pages[nextIndex].gameObject.SetActive(true);

			_contentAnimator.SetTrigger(NextAnimationHash);
			// Resets the outgoing page to its Default state before the index moves on.
			_pages[_currPageIndex].Play(DefaultPageAnimation);

			_currPageIndex = nextIndex;
			PlayCurrentState();
			SetButtonsInteractability();
		}

		public void MoveToPrevPage()
		{
			// Unlike MoveToNextPage there is no wrap: on the first page this does nothing.
			if(_currPageIndex == 0)
			{
				return;
			}

			// Reversed reparenting: the leaving page goes to the temp container and the previous
			// page goes straight to the main container.
			_pages[_currPageIndex].transform.SetParent(_tempContainer, false);
			_pages[_currPageIndex-1].transform.SetParent(_mainContainer, false);
			_pages[_currPageIndex-1].gameObject.SetActive(true);

			_contentAnimator.SetTrigger(PrevAnimationHash);
			_pages[_currPageIndex].Play(DefaultPageAnimation);

			_currPageIndex--;
			PlayCurrentState();
			SetButtonsInteractability();
		}

		private void PlayCurrentState()
		{
			// Stops an earlier auto-page wait so that a manual move is not followed by a stale
			// automatic one.
			if(_autoPageRoutine != null) 
			{
				StopCoroutine(_autoPageRoutine);
			}

			var pageAnimationBehavior = _pages[_currPageIndex].GetBehaviour<BasicAnimationState>();
			// Auto-paging needs both the _autoPage flag and a BasicAnimationState on the current
			// page's animator.
			bool shouldAutoPage = pageAnimationBehavior != null && _autoPage;
			if (shouldAutoPage)
			{
				// On the page state's next entry it waits for that state's length and then moves
				// on; _currPageIndex is read when the signal fires, not when the listener is
				// added.
				pageAnimationBehavior.EnterSignal.AddOnce((_, __, ___)=>
				{
					_autoPageRoutine = StartCoroutine(
						WaitToAutoPage(_pages[_currPageIndex].GetCurrentAnimatorStateInfo(0).length));
				});
			}
			
			// Replay is true exactly when auto-paging is off for this page.
			_pages[_currPageIndex].SetBool(ReplayPageHash, !shouldAutoPage);
			_pages[_currPageIndex].Play(PageAnimations[_currPageIndex]);
		}

		private System.Collections.IEnumerator WaitToAutoPage(float time)
		{
			yield return new WaitForSeconds(time);
			MoveToNextPage();
		}

		private void SetPagesActiveState()
		{
			for (int i = 0; i < _pages.Length; i++)
			{
				_pages[i].gameObject.SetActive(i == _currPageIndex);
				_pageMarkers[i].color = i == _currPageIndex ? _pageMarkerEnabledColor : _pageMarkerDisabledColor;
			}
		}

		/// <summary>
		/// Runs when the content animator enters its BasicAnimationState after a Prev or Next
		/// trigger; the arguments are unused.
		/// </summary>
		private void OnContentTransitionEnd(Animator arg1, AnimatorStateInfo arg2, int arg3)
		{
			SetPagesActiveState();
			_pages[_currPageIndex].transform.SetParent(_mainContainer, false);
		}
	}
}
