/*
 * Tutorial session event that logs each tutorial step by the name of its TutorialEventType. It
 * sends a Facebook or AppsFlyer event only for the start and end steps. The step is kept in a
 * readonly field set by the constructor, and both overrides share one helper, so their results
 * always match. Subclasses pass their own step to this constructor, so they inherit the same
 * filtering.
 */
using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTutorial : BaseBKAnalyticsSessionEvent
    {
        private const string START_TUTORIAL_EVENT_NAME = "Tutorial_Start";
        private const string END_TUTORIAL_EVENT_NAME = "Tutorial_End";

        public BKAnalyticsEventTutorial(TutorialEventType tutorialEventType) : base("Tutorial")
        {
            _eventType = tutorialEventType;
            // Stored as the enum name, for example TutorialStart.
            TutorialActionType = tutorialEventType.ToString();
        }
        
        public string TutorialActionType { get; private set; }

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            // Every step other than start and end returns null, so no Facebook or AppsFlyer event
            // is made for it.
            if (_eventType != TutorialEventType.TutorialEnd && _eventType != TutorialEventType.TutorialStart)
            {
                return null;
            }

            var addedEventDictionary = new Dictionary<string, object>();

            // Thanks to the guard above, this switch only sees TutorialStart or TutorialEnd, so
            // the dictionary always gets a name.
            switch (_eventType)
            {
                case TutorialEventType.TutorialStart:
                    addedEventDictionary[EVENT_NAME_ATTRIBUTE] = START_TUTORIAL_EVENT_NAME;
                    break;
                case TutorialEventType.TutorialEnd:
                    addedEventDictionary[EVENT_NAME_ATTRIBUTE] = END_TUTORIAL_EVENT_NAME;
                    break;        
            }

            return addedEventDictionary;
        }
        
        /// <summary>
        /// Declared after the methods but assigned in the constructor before any of them can run.
        /// </summary>
        private readonly TutorialEventType _eventType;
    }
}
