/*
 * Request body that carries the player fields to change, wrapped in ChangeablePlayerFields.
 */
using BoardKings.Game.Communication;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;

namespace BoardKings.GUI.AdminPanel.Communication 
{
    /// <summary>
    /// Server request change player state.
    /// </summary>
    public class ServerRequestChangePlayerState : BaseServerRequest
    {
        public ChangeablePlayerFields ChangeablePlayerFields { get; set; }
    }
}
