/*
 * Forwards town hall calls to whichever controller is registered. When no controller is
 * registered, PrepareTownhall and FinishSequence do nothing and PlayTownhallEnteringSequence
 * returns a rejected promise. Because it implements ITownHallController itself, it can stand
 * wherever a controller is expected while the real one comes and goes through RegisterController
 * and UnregisterController.
 */
using System;
using RSG;

namespace BoardKings.LevelUp
{
    public class TownHallService : ITownHallController, ITownHallService
    {
        /// <summary>
        /// Null until RegisterController runs and again after UnregisterController; every
        /// forwarding method checks it first.
        /// </summary>
        private ITownHallController _townHallController;

        public void RegisterController(ITownHallController controller)
        {
            // A second registration replaces the first without notice.
            _townHallController = controller;
        }

        public void UnregisterController()
        {
            _townHallController = null;
        }

        public void PrepareTownhall()
        {
            if (_townHallController == null)
            {
                return;
            }

            _townHallController.PrepareTownhall();
        }

        public IPromise PlayTownhallEnteringSequence()
        {
            if (_townHallController == null)
            {
                // Rejecting rather than returning null keeps callers' promise chains valid: their
                // rejection handlers run instead of failing on a null promise.
                return Promise.Rejected(new NullReferenceException("Could not animate, townhall controller is null"));
            }

            return _townHallController.PlayTownhallEnteringSequence();
        }

        public void FinishSequence()
        {
            if (_townHallController == null)
            {
                return;
            }

            _townHallController.FinishSequence();
        }
    }
}
