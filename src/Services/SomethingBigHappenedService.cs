/*
 * Turns many separate UI and game-flow signals into one stream of (action, event) notifications
 * and passes each one to subscribers identified by string tokens. PostConstruct must run first. It
 * builds an empty token-to-callback map for every pairing of action type and event type,
 * subscribes an Opened/Closed pair of handlers for each flow, and maps attributed UI panel types
 * to event types. Each private handler calls OnSomethingHappened with a fixed action and event,
 * and the panel handlers look the panel up in the map first. The Register overloads all go through
 * InternalRegisterToSomethingBig, and UnregisterToAllEventsByToken removes a token from every
 * pair.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using System.Linq;
using BoardKings.Cards.Signals;
using BoardKings.Gatcha;
using BoardKings.Steal.Signals;
using BoardKings.TrainSystem;
using BoardKings.TrainSystem.Signals;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Gatcha.Signals;
using BoardKings.Cutscenes.Signals;
using BoardKings.Dice.Communication;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.SelectTheme;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.PartyMode.Signals;
using BoardKings.Themes.Signals;
using BoardKings.Utils.Tokens;

namespace BoardKings.Services
{
    /// <summary>
    /// All subscription state is held in memory, and entries are removed only by
    /// UnregisterToAllEventsByToken.
    /// </summary>
    public class SomethingBigHappenedService : ISomethingBigHappenedService
    {
        //Token, Callback
        private Dictionary<KeyValuePair<SomethingBigHappenedActionType, SomethingBigHappenedType>,
            Dictionary<string, Action<SomethingBigHappenedActionType,SomethingBigHappenedType>>>
            _actionTypeToEventDictionary;
        
        //Converts UIPanelType to SomethingBigHappenedType based on SomethingBigAttribute
        private Dictionary<UIPanelType, SomethingBigHappenedType> _convertUIPanelTypeToSomethingBigHappenedTypeDictionary;
        
        #region Enums Mem initilaization
        
        /// <summary>
        /// Enum values are read once per type and reused by PostConstruct, registration and
        /// unregistration, so every loop walks the same set. A pair built from a value outside this
        /// set would have no entry in the outer dictionary.
        /// </summary>
        private static readonly IEnumerable<SomethingBigHappenedActionType> somethingBigHappenedActionTypeValues = BKEnumUTils.GetValues<SomethingBigHappenedActionType>();  
        /// <summary>
        /// This full event list is also what RegisterToAllEvents and RegisterToAllEventsExceptSome
        /// expand into.
        /// </summary>
        private static readonly IEnumerable<SomethingBigHappenedType> somethingBigHappenedTypeValues = BKEnumUTils.GetValues<SomethingBigHappenedType>();

        #endregion
        
        #region signals

        /// <summary>
        /// Each injected signal below is paired with a handler in PostConstruct. Any payload a
        /// signal carries is ignored; only the fact that it fired is reported.
        /// </summary>
        [Inject]
        public StartCardFlowSignal StartCardFlowSignal { get; private set; }
        
        [Inject]
        public CardDismissedSignal CardDismissedSignal { get; private set; }
        
        [Inject]
        public InventoryPanelOpenedSignal InventoryPanelOpenedSignal { get; private set; }

        [Inject]
        public InventoryDidDisappearSignal InventoryDidDisappearSignal { get; private set; }
        
        [Inject]
        public OpenShopSignal OpenShopSignal { get; private set; }
        
        [Inject]
        public ShopClosedSignal ShopClosedSignal { get; private set; }

        [Inject]
        public SidePanelWillAppearSignal SidePanelWillAppearSignal { get; private set; }
        
        [Inject]
        public SidePanelWillDisappearSignal SidePanelWillDisappearSignal { get; private set; }

        [Inject]
        public StartStealFlowSignal StartStealFlowSignal { get; private set; }
        
        [Inject]
        public StealFlowEndedSignal StealFlowEndedSignal { get; private set; }
        
        [Inject]
        public StartTravelToRemoteBoardTrainSequenceSignal StartTravelToRemoteBoardTrainSequenceSignal { get; private set;}

        [Inject]
        public PresentThemeSelectionSignal PresentThemeSelectionSignal { get; private set; }
        
        [Inject]
        public ThemeSelectionClosedSignal ThemeSelectionClosedSignal { get; private set; }
        
        
        [Inject]
        public PartyAboutToStartSignal PartyAboutToStartSignal { get; private set; }
        
        [Inject]
        public PartyEndedSignal PartyEndedSignal { get; private set; }
        
        [Inject] 
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
        
        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        
        [Inject]
        public ShowGatchaSignal ShowGatchaSignal { get; private set; }
        
        [Inject]
        public GatchaFullyHiddenSignal GatchaFullyHiddenSignal { get; private set; }
        
        /// <summary>
        /// Travel is observed through signals exposed by this service rather than through injected
        /// signals.
        /// </summary>
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }
        
        [Inject]
        public CutsceneHasStartPlayingSignal CutsceneHasStartPlayingSignal { get; private set; }
        
        [Inject]
        public CutsceneHasEndedSignal CutsceneHasEndedSignal { get; private set; }
        #endregion
        
        /// <summary>
        /// Must complete before any registration, unregistration or dispatch. All three index the
        /// outer dictionary directly and would throw KeyNotFoundException on a missing pair, and
        /// the panel handlers read the panel map.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            _actionTypeToEventDictionary = new Dictionary<KeyValuePair<SomethingBigHappenedActionType, SomethingBigHappenedType>,
                Dictionary<string, Action<SomethingBigHappenedActionType, SomethingBigHappenedType>>>();

            //Initialize all combinations of actions and events to empty dictionaries of tokens with the callback
            foreach (var actionType in somethingBigHappenedActionTypeValues)
            {
                // Example: two action values and three event values give six empty token maps.
                foreach (var eventType in somethingBigHappenedTypeValues)
                {
                    KeyValuePair<SomethingBigHappenedActionType, SomethingBigHappenedType> kvp =
                        new KeyValuePair<SomethingBigHappenedActionType, SomethingBigHappenedType>(actionType, eventType);
                    
                    // Creating the inner maps up front lets later code assign and remove by token
                    // without checking for a missing key.
                    _actionTypeToEventDictionary[kvp] = new Dictionary<string, Action<SomethingBigHappenedActionType, SomethingBigHappenedType>>();
                }
            }
            
            //listeners for signals for each something big type
            StartCardFlowSignal.AddListener(OnStartCardFlow);
            CardDismissedSignal.AddListener(OnCardDismissed);

            InventoryPanelOpenedSignal.AddListener(OnOpenInventoryPanel);
            InventoryDidDisappearSignal.AddListener(OnCloseInventoryPanel);

            UIPanelOpenedSignal.AddListener(OnUIPanelOpened);
            UIPanelClosedSignal.AddListener(OnUIPanelClosed);

            OpenShopSignal.AddListener(OnOpenShop);
            ShopClosedSignal.AddListener(OnShopClosed);

            ShowGatchaSignal.AddListener(OnShowGatcha);
            GatchaFullyHiddenSignal.AddListener(OnGatchaHidden);
            
            SidePanelWillAppearSignal.AddListener(OnSidePanelWillAppear);
            SidePanelWillDisappearSignal.AddListener(OnSidePanelWillDisappear);

            StartStealFlowSignal.AddListener(OnStartSteal);
            StealFlowEndedSignal.AddListener(OnStealFlowEnded);
            
            CutsceneHasStartPlayingSignal.AddListener(OnCutsceneStarted);
            CutsceneHasEndedSignal.AddListener(OnCutsceneEnded);
            
            // Both travel directions report the same StartTravel event type. Departure to the
            // remote board closes when the camera returns to default after the player unload,
            // while departure to the local board closes on the final departure from the local
            // board.
            TrainSystemService.StartSequenceDepartToRemoteBoard.AddListener(OnStartTravel);
            TrainSystemService.CameraMovedToDefaultAfterPlayerUnloadSignal.AddListener(OnEndTravel);
            
            TrainSystemService.StartSequenceDepartToLocalBoard.AddListener(OnStartTravel);
            TrainSystemService.FinallyDepartTrainFromLocalBoard.AddListener(OnEndTravel);
            
            PartyAboutToStartSignal.AddListener(OnPartyStrating);
            PartyEndedSignal.AddListener(OnPartyEnded);
            
            PresentThemeSelectionSignal.AddListener(OnPresentThemeSelection);
            ThemeSelectionClosedSignal.AddListener(OnThemeSelectionClosed);
            
            //Initialize converting UIPanelType to SomethingBigHappenedType dictionary
            _convertUIPanelTypeToSomethingBigHappenedTypeDictionary = new Dictionary<UIPanelType, SomethingBigHappenedType>();
            IEnumerable<UIPanelType> allUIpanelTypes = BKEnumUTils.GetValues<UIPanelType>(); 

            foreach (UIPanelType UIpanelType in allUIpanelTypes)
            {
                //get attribute for UIpanelType
                SomethingBigAttribute attribute = BKEnumUTils.GetAttributeOfType<SomethingBigAttribute>(UIpanelType);
                // Only panel types whose SomethingBigAttribute exists and has IsBig set are added,
                // so OnUIPanelOpened and OnUIPanelClosed ignore every other panel.
                if (attribute != null && attribute.IsBig)
                {
                    // Several panel types may share one target type; each simply becomes another
                    // key.
                    _convertUIPanelTypeToSomethingBigHappenedTypeDictionary[UIpanelType] = attribute.TargetType;
                }
            }
        }

        /// <summary>
        /// Public so other code can raise an event directly; every handler here also uses it.
        /// Callbacks receive both the action and the event, so one callback stored on many pairs
        /// can tell which one fired.
        /// </summary>
        public void OnSomethingHappened(SomethingBigHappenedActionType somethingBigHappenedAction, SomethingBigHappenedType whatHappened)
        {
            KeyValuePair<SomethingBigHappenedActionType, SomethingBigHappenedType> kvp = 
                new KeyValuePair<SomethingBigHappenedActionType, SomethingBigHappenedType>(somethingBigHappenedAction, whatHappened);
            
            //invoke all callbacks on this specific event
            foreach (var item in _actionTypeToEventDictionary[kvp].ToList())
            {
                // Iterates over a ToList copy of the token map. A callback that registers or
                // unregisters during dispatch therefore does not modify the collection being
                // enumerated, which would throw InvalidOperationException. Such changes take
                // effect from the next event. Call order follows dictionary enumeration and is not
                // guaranteed.
                item.Value.SafeInvoke(somethingBigHappenedAction, whatHappened);
            }
        }

        /// <summary>
        /// The payload parameters of these handlers are unused; each handler only reports its fixed
        /// pair.
        /// </summary>
        private void OnPresentThemeSelection(PresentThemeSelectionData presentThemeSelectionData)
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.SelectTheme);
        }

        private void OnThemeSelectionClosed()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Closed, SomethingBigHappenedType.SelectTheme);     
        }

        private void OnStartCardFlow(ServerResponseDiceThrow serverResponseDiceThrow)
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.Card);
        }

        private void OnCardDismissed()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Closed, SomethingBigHappenedType.Card);
        }

        private void OnSidePanelWillAppear()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.SidePanel);
        }

        private void OnSidePanelWillDisappear()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Closed, SomethingBigHappenedType.SidePanel);
        }

        private void OnStartSteal(byte[] players)
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.Steal);
        }

        private void OnStealFlowEnded()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Closed, SomethingBigHappenedType.Steal);
        }

        private void OnStartTravel()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.StartTravel);
        }

        private void OnEndTravel()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Closed, SomethingBigHappenedType.StartTravel);
        }

        private void OnShowGatcha(OpenVendingMachineSourceType openVendingMachineSourceType)
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.VendingMachine);
        }

        private void OnGatchaHidden(bool wasPurchaseMade)
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Closed, SomethingBigHappenedType.VendingMachine);
        }

        private void OnOpenShop(ShopOpenParameters shopOpenParameters)
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.Shop);
        }

        private void OnShopClosed()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Closed, SomethingBigHappenedType.Shop);
        }

        /// <summary>
        /// Example: a panel type whose attribute has IsBig true and TargetType Shop raises Opened
        /// with Shop, while a panel type without the attribute raises nothing.
        /// </summary>
        private void OnUIPanelOpened(UIPanelType UIPanelType)
        {
            SomethingBigHappenedType target;
            
            // check if is a "big" panel
            if (_convertUIPanelTypeToSomethingBigHappenedTypeDictionary.TryGetValue(UIPanelType, out target))
            {
                OnSomethingHappened(SomethingBigHappenedActionType.Opened, target);
            }
        }
        
        private void OnUIPanelClosed(UIPanelType UIPanelType)
        {
            SomethingBigHappenedType target;
            
            // Uses the same map as OnUIPanelOpened, so the opening and closing of a panel resolve
            // to the same event type.
            if (_convertUIPanelTypeToSomethingBigHappenedTypeDictionary.TryGetValue(UIPanelType, out target))
            {
                OnSomethingHappened(SomethingBigHappenedActionType.Closed, target);
            }
        }

        private void OnOpenInventoryPanel()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.Inventory);
        }

        private void OnCloseInventoryPanel()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Closed, SomethingBigHappenedType.Inventory);
        }
        
        private void OnPartyStrating()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.Party);
        }

        private void OnPartyEnded()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Closed, SomethingBigHappenedType.Party);
        }

        private void OnCutsceneStarted()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Opened, SomethingBigHappenedType.Cutscene);       
        }

        private void OnCutsceneEnded()
        {
            OnSomethingHappened(SomethingBigHappenedActionType.Closed, SomethingBigHappenedType.Cutscene);
        }

        /// <summary>
        /// Returns the token under which the callback was stored: the given token, or a newly
        /// generated one when token is null. The callback is written into the token map of each
        /// action and event pair, so 2 actions and 3 events give 6 entries. Assigning through the
        /// indexer replaces any callback already stored under that token for that pair. Each token
        /// therefore holds at most one callback per pair, and duplicates in either list are
        /// harmless.
        /// </summary>
        private string InternalRegisterToSomethingBig(List<SomethingBigHappenedActionType> wantedActions,
            List<SomethingBigHappenedType> wantedEvents, Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback,
             string token = null)
        {
            //generate a token in case it wasn't given
            if (token == null)
            {
                token = TokenUtils.GenerateRandomToken();
            }
   
            //iterate on all events from all act (wanted actions * wanted events) and add callback + the caller's token to the dicionary item
            foreach (var action in wantedActions)
            {
                foreach (var item in wantedEvents)
                {
                    var kvp = new KeyValuePair<SomethingBigHappenedActionType, SomethingBigHappenedType>(action, item);                      
                    _actionTypeToEventDictionary[kvp][token] = callback;  
                }
            }

            // With an empty list nothing is stored, but a token is still returned.
            return token;
        }
        
        
        /// <summary>
        /// Always receives a newly generated token, so each call creates a separate subscription
        /// that needs its own unregister.
        /// </summary>
        public string RegisterToSomethingBig(List<SomethingBigHappenedActionType> wantedActions, List<SomethingBigHappenedType> wantedEvents,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback)
        {
           return InternalRegisterToSomethingBig(wantedActions, wantedEvents, callback);
        }
        
        public string RegisterToSomethingBig(SomethingBigHappenedActionType wantedAction, List<SomethingBigHappenedType> wantedEvents,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback)
        {
            //helper function for singular wantedAction SomethingBigHappenedActionType
            return RegisterToSomethingBig(new List<SomethingBigHappenedActionType>{wantedAction} , wantedEvents, callback);
        }
        
        
        
        /// <summary>
        /// Reuses an existing token, so a single UnregisterToAllEventsByToken call later removes
        /// these pairs together with the earlier ones. A pair already holding this token has its
        /// callback replaced.
        /// </summary>
        public void RegisterToMoreEventsOnSameToken(List<SomethingBigHappenedActionType> wantedActions, List<SomethingBigHappenedType> wantedEvents,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback,
            string token)
        {   
            InternalRegisterToSomethingBig(wantedActions, wantedEvents, callback, token);
        }
        
        public void RegisterToMoreEventsOnSameToken(SomethingBigHappenedActionType wantedAction, List<SomethingBigHappenedType> wantedEvents,
            Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback,
            string token)
        {
            //helper function for singular wantedAction SomethingBigHappenedActionType
            RegisterToMoreEventsOnSameToken(new List<SomethingBigHappenedActionType>{wantedAction}, wantedEvents, callback, token);
        }
        
        
        
        public string RegisterToAllEvents(List<SomethingBigHappenedActionType> wantedActions, Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback)
        {
            // Expands to every event type value, so the callback fires for all events of the
            // wanted actions.
            return InternalRegisterToSomethingBig(wantedActions, somethingBigHappenedTypeValues.ToList(), callback);
        }
        
        public string RegisterToAllEvents(SomethingBigHappenedActionType wantedAction, Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback)
        {
            //helper function for singular wantedAction SomethingBigHappenedActionType
            return RegisterToAllEvents(new List<SomethingBigHappenedActionType>{wantedAction}, callback);
        }
        
        
        
        public string RegisterToAllEventsExceptSome(List<SomethingBigHappenedActionType> wantedActions, List<SomethingBigHappenedType> unWantedEvents,
             Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback)
        {
            // Except removes the unwanted values from the full event list. Example: with events
            // Card, Shop and Steal and unWantedEvents containing Shop, the callback is stored for
            // Card and Steal only.
            return InternalRegisterToSomethingBig(wantedActions, somethingBigHappenedTypeValues.ToList().Except(unWantedEvents).ToList(), callback);
        }
        
        public string RegisterToAllEventsExceptSome(SomethingBigHappenedActionType wantedAction, List<SomethingBigHappenedType> unWantedEvents,
             Action<SomethingBigHappenedActionType, SomethingBigHappenedType> callback)
        {
            //helper function for singular wantedAction SomethingBigHappenedActionType
            return RegisterToAllEventsExceptSome(new List<SomethingBigHappenedActionType> {wantedAction}, unWantedEvents, callback);
        }
        
        // remove all callbacks with particular token from every action and event
        public void UnregisterToAllEventsByToken(string token)
        {
            // Walks every pair, because a token does not record where it was used. Removing a
            // token that a pair lacks does nothing, so an unknown token is a no-op. A null token
            // would make Dictionary.Remove throw ArgumentNullException.
            foreach (var action in somethingBigHappenedActionTypeValues)
            {
                foreach (var item in somethingBigHappenedTypeValues)
                {
                    var kvp = new KeyValuePair<SomethingBigHappenedActionType, SomethingBigHappenedType>(action, item);
                    //remove all callbacks on every action, for every event, from the client with the specific token.
                    _actionTypeToEventDictionary[kvp].Remove(token);
                }
            }
        }
    }
}
