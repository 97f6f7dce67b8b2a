/*
 * Bindable model for one landmark card. It wraps the landmark together with its revert price and
 * sprite promise. Four observable flags raise PropertyChanged, with the property's name, only when
 * their value actually changes. The button state is worked out from the landmark's placement and
 * ownership, once at construction and again on ResetCurrnetButtonState.
 */
using System.ComponentModel;
using BoardKings.Building.BuildingLoader;
using BoardKings.Landmarks.Data;
using RSG;

namespace BoardKings.Landmarks.UI
{
    /// <summary>
    /// One card of the landmark bar; its card view listens for changes of the button state and of
    /// IsEnabled.
    /// </summary>
    public class LandmarkListItemModel : INotifyPropertyChanged
    {
        private LandmarkCardButtonType _currentButtonState;
        private bool _isEnabled = true;
        private bool _isFocused;
        private bool _isSelected;

        public LandmarkListItemModel(Landmark landmark, int revertPrice, IPromise<ILoadedBuilding> spritePromise)
        {
            Data = landmark;
            RevertPrice = revertPrice;
            SpritePromise = spritePromise;
            // The field is set directly, so no change event fires during construction.
            _currentButtonState = GetButtonState(landmark);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Landmark Data { get; private set; }

        public LandmarkData MetaData { get { return Data.Data; } }

        public int Id { get { return Data.Data.Id; } }

        public int RevertPrice { get; private set; }

        public IPromise<ILoadedBuilding> SpritePromise { get; private set; }

        public LandmarkCardButtonType CurrentButtonState
        {
            get { return _currentButtonState; }
            set { SetField(ref _currentButtonState, value, "CurrentButtonState"); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetField(ref _isEnabled, value, "IsEnabled"); }
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set { SetField(ref _isFocused, value, "IsFocused"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetField(ref _isSelected, value, "IsSelected"); }
        }

        /// <summary>
        /// Puts the button back to what the landmark's ownership and placement call for.
        /// </summary>
        public void ResetCurrnetButtonState()
        {
            // A change is raised only if the derived state differs from the current one, for
            // example after another state was set by hand.
            CurrentButtonState = GetButtonState(Data);
        }

        private static LandmarkCardButtonType GetButtonState(Landmark landmark)
        {
            // Placed wins over owned: a placed landmark gives Placed, an owned but unplaced one
            // gives Place, and anything else gives Buy.
            return landmark.IsPlaced ? LandmarkCardButtonType.Placed
                : landmark.IsOwned ? LandmarkCardButtonType.Place : LandmarkCardButtonType.Buy;
        }

        private void SetField<T>(ref T field, T value, string propertyName)
        {
            // Assigning the current value raises nothing; the static Equals also copes with null
            // for reference types.
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            // The handler is copied first, so a listener removed between the null check and the
            // call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
