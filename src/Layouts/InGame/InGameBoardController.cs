using UnityEngine;

using BoardKings.Player.Base;

using BoardKings.Layouts;
using BoardKings.Layouts.Tool;
using BoardKings.Layouts.Theme;
using BoardKings.Layouts.Definitions;

namespace BoardKings.Layouts.InGame {
	/// <summary>
    /// Board controller. Creates a runtime reference model for the current board model.
    /// </summary>
	public class InGameBoardController : BaseBoard  {
        
        //when gameplay scene is laoded we can trigger theme setup witout loading the theme.
        public override void SetTheme( ThemeBoardData themeData ) {
            // The base class sets up the board material; this override then makes the model
            // visible.
            base.SetTheme( themeData );

            if ( BoardModel != null ) {
                BoardModel.SetActive( true );
            }

        }

        //Initialize layout data controller 
        public override void InitModel ( BoardLayoutData data ) {
            base.InitModel( data );

            if ( data != null ) {
                // Without a theme material the model is hidden, so an unthemed board is never
                // shown.
                if ( boardMaterial != null ) {
                    InnerSetTheme();
                } else {
                    BoardModel.SetActive( false );
                }
            }
        }

        private void InnerSetTheme() {
            // The model is shown only once the material has been applied to the renderer.
            if ( BodyRenderer != null) {
                BodyRenderer.material = boardMaterial;
                BoardModel.SetActive( true );
            }
        }
    }
}
