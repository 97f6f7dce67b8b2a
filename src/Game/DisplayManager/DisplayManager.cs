/*
 * Lends one registered displayer per type to one borrower at a time. RegisterDisplayer stores a
 * displayer keyed by its generic type argument. BorrowDisplayer hands it out and records the
 * borrower, and ReturnDisplayer clears that record so the type can be lent again. UseDisplayer
 * chains the three steps. Borrow conflicts, returns of unlent types and re-registration while lent
 * are logged as warnings rather than thrown.
 */
using System;
using System.Collections.Generic;
using BoardKings.Logs;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;

namespace BoardKings.Game.DisplayManager
{
    public class DisplayManager : IDisplayManager
    {
        private const string BORROW_WARNING_FORMAT = "{0} tried to borrow {1} which is already borrowed";
        private const string RETURN_WARNING_FORMAT = "{0} tried to return a non borrowed instance of {1}";
        private const string REREGISTER_WARNING_FORMAT = "Unable to re-register {0} while borrowed by {1}";

        [Inject] public IBKLoggingService BKLoggingService { get; private set; }

        /// <summary>
        /// Keyed by the generic type argument, not the runtime type, so registering as one type and
        /// borrowing as another reaches different entries.
        /// </summary>
        private readonly Dictionary<Type, IDisplayer> _managedDisplays = new Dictionary<Type, IDisplayer>();
        /// <summary>
        /// A type is lent exactly when it has an entry here, and the entry's value is the current
        /// borrower.
        /// </summary>
        private readonly Dictionary<Type, IDisplayBorrower> _borrowedInstances = new Dictionary<Type, IDisplayBorrower>();

        public void RegisterDisplayer<T>(T displayer) where T : class, IDisplayer
        {
            ArgumentValidator.AssertNotNull(displayer, nameof(displayer));

            Type type = typeof(T);
            IDisplayBorrower borrower = null;

            // Replacing a displayer while it is lent is refused, so the borrower keeps the
            // instance it was given. When the type is not lent, a later registration overwrites
            // the earlier one.
            if (_borrowedInstances.TryGetValue(type, out borrower))
            {
                BKLoggingService.Log(string.Format(REREGISTER_WARNING_FORMAT, type,
                    borrower.GetType().Name),
                    LogLevelType.Warn);
                return;
            }

            _managedDisplays[typeof(T)] = displayer;
        }

        public T BorrowDisplayer<T>(IDisplayBorrower borrower) where T : class, IDisplayer
        {
            ArgumentValidator.AssertNotNull(borrower, nameof(borrower));

            Type type = typeof(T);
            if (_borrowedInstances.ContainsKey(type))
            {
                BKLoggingService.Log(string.Format(BORROW_WARNING_FORMAT, borrower, type.Name), LogLevelType.Warn);
                // Callers must null-check the result, and UseDisplayer relies on this to skip its
                // action.
                return null;
            }

            // The lookup happens before the borrow is recorded, so an unregistered type throws
            // KeyNotFoundException without marking the type as borrowed.
            IDisplayer display = _managedDisplays[type];
            _borrowedInstances[type] = borrower;
            return display as T;
        }

        public void ReturnDisplayer<T>(T displayer, IDisplayBorrower borrower) where T : class, IDisplayer
        {
            ArgumentValidator.AssertNotNull(displayer, nameof(displayer));
            ArgumentValidator.AssertNotNull(borrower, nameof(borrower));

            Type type = typeof(T);
            IDisplayBorrower storedBorrower = null;
            if (!_borrowedInstances.TryGetValue(type, out storedBorrower))
            {
                BKLoggingService.Log(string.Format(RETURN_WARNING_FORMAT, borrower, type.Name), LogLevelType.Warn);
                return;
            }
            
            // Removal is keyed by type alone; the passed displayer and borrower are used only for
            // the argument checks and the warning text.
            _borrowedInstances.Remove(type);
        }

        /// <summary>
        /// Borrow, use and return in one call. If the display is already lent, only the borrow
        /// warning is logged and the action is not invoked.
        /// </summary>
        public void UseDisplayer<T>(IDisplayBorrower borrower, Action<T> useAction) where T : class, IDisplayer
        {
            T displayer = BorrowDisplayer<T>(borrower);
            if (displayer == null)
            {
                return;
            }
            // The return comes after the action, so the displayer stays marked as lent for the
            // whole action.
            useAction.SafeInvoke(displayer);
            ReturnDisplayer(displayer, borrower);
        }
    }
}
