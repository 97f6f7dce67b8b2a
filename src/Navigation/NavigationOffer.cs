/*
 * Holds a navigation offer's data: its action, redirection and image URLs, whether it shows a
 * timer and its end time, and whether it is offered on other players' boards.
 */
namespace BoardKings.Navigation
{
    public class NavigationOffer
    {
        /// <summary>
        /// Decides whether the button shows the timer text and registers with the sale timer.
        /// </summary>
        public bool HasTimer { get; set; }
        public long EndTime { get; set; }
        public NavigationActionType NavigationAction { get; set; }
        public string RedirectionURL { get; set; }
        public string NavigationImageURL { get; set; }
        /// <summary>
        /// Checked by NavigationButtonMediator when the current board is not the player's own.
        /// </summary>
        public bool AvailableInMingle { get; set; }
    }
}
