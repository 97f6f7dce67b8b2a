/*
 * Strange signal carrying which parts of the main UI to show. The parameterless constructor leaves
 * all three nullable fields null. The other constructor sets all three, with the top UI and the
 * nav button defaulting to shown.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.MainPanel.Signals
{
   public class SetMainUIVisibilitySignal : Signal<SetMainUIVisibilitySignalContext>
   {

   }

   public class SetMainUIVisibilitySignalContext
   {
      public bool? ShowBottomUI;
      public bool? ShowTopUI;
      public bool? ShowNavButton;

      public SetMainUIVisibilitySignalContext(bool showBottomUI, bool showTopUI = true, bool showNavButton = true)
      {
         ShowBottomUI = showBottomUI;
         ShowTopUI = showTopUI;
         ShowNavButton = showNavButton;
      }

      public SetMainUIVisibilitySignalContext()
      {
      }
   }
}
