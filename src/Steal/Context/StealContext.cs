/*
 * Holds one steal's state shared by the steal commands: the selection, the server reply and the
 * analytics id. Reset zeroes all three.
 */
using BoardKings.Steal.Communication;

namespace BoardKings.Steal.Context
{
    public class StealContext
    {
        public StealContext()
        {
        }

        public byte SelectedIndex { get; set; }
        public ServerResponseSteal ServerResponseSteal { get; set; }
        public int StealId { get; set; }

        public void Reset()
        {
            SelectedIndex = 0;
            ServerResponseSteal = null;
            StealId = 0;
        }
    }
}
