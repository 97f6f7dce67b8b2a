/*
 * Returns the economy configuration as IEconomyData through its only method.
 */
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.GUI.AdminPanel.Communication;
using BoardKings.Player;
using BoardKings.Economy;

namespace BoardKings.Game.RemoteConfiguration {
  public interface IRemoteConfigurationService {
    IEconomyData GetEconomyConfiguration();
  }
}
