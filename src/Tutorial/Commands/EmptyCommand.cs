/*
 * Command with no dependencies whose Execute does nothing.
 */
using strange.extensions.command.impl;

namespace BoardKings.Tutorial.Commands
{
  public class EmptyCommand : Command
  {
    public override void Execute()
    {
    }
  }
}
