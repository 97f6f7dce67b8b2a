/*
 * Opens URLs through Unity and builds a support mailto link whose body holds a prompt followed by
 * player, build and device diagnostics pulled from the configuration, player and resources models.
 */
using System;
using System.Text;
using BoardKings.Economy;
using BoardKings.Game.Configuration;
using BoardKings.Player;
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class OpenURLUtil
    {
        private const string SUPPORT_MAIL_FORMAT = "mailto:{0}?subject={1}&body={2}";
        private const string FILE_NAME_FORMAT = "window.open(\"{0}\")";

        public static void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        /// <summary>
        /// Reads the support address from SettingsPanelConfiguration and builds the body line by
        /// line. It then escapes subject and body into SUPPORT_MAIL_FORMAT and hands the result to
        /// the OS.
        /// </summary>
        public static void OpenSupportURL(
            IConfigurationManager ConfigurationManager,
            IPlayerModel playerModel,
            IResourcesModel resourcesModel)
        {
            string mail = ConfigurationManager.GetConfiguration<SettingsPanelConfiguration>().SupportMail;
            string subject = "Support Request";
            var mailBody = new StringBuilder();

            // The three empty lines leave room for the player to type above the separator.
            AddEmailLine(mailBody, "In English, please describe your issue below:");
            AddEmailLine(mailBody, string.Empty);
            AddEmailLine(mailBody, string.Empty);
            AddEmailLine(mailBody, string.Empty);

            AddEmailLine(mailBody, "Please do not remove the text below this line");
            AddEmailLine(mailBody, "=============================================");
            // Uses DateTime's default ToString, so the format follows the current culture.
            AddEmailLine(mailBody, "UTC Time: " + DateTime.UtcNow);
            AddEmailLine(mailBody, "Game Version: " + ConfigurationManager.GetConfiguration<BuildConfiguration>().BundleVersion);
            AddEmailLine(mailBody, "FB ID: " + GetFacebookId(playerModel));
            AddEmailLine(mailBody, "Game ID: " + playerModel.PublicPlayerId);
            AddEmailLine(mailBody, "All Game IDs: " + playerModel.GetAllUniquePublicPlayerIds());
            AddEmailLine(mailBody, "Ingame Name: " + playerModel.Name);
            AddEmailLine(mailBody, "Device: " + SystemInfo.deviceModel);
            AddEmailLine(mailBody, "OS Version: " + SystemInfo.operatingSystem);
            AddEmailLine(mailBody, "Remaining Rolls: " + resourcesModel.Energy);

            mail = string.Format(SUPPORT_MAIL_FORMAT, mail, WWW.EscapeURL(subject).Replace("+", "%20"), WWW.EscapeURL(mailBody.ToString()).Replace("+", "%20"));
            OpenURL(mail);
        }

        private static void AddEmailLine(StringBuilder sb, string text)
        {
            sb.AppendLine(text);
        }

        private static string GetFacebookId(IPlayerModel playerModel)
        {
            // A null FacebookId is replaced with a readable placeholder.
            return playerModel.FacebookId ?? "Not connected to Facebook";
        }
    }
}
