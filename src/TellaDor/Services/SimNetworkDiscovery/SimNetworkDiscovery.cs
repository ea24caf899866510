/*
 * Filters network discovery broadcasts and registers simulator sessions from them. Each broadcast
 * is split on ':' into at least five fields and optionally checked against a whitelist of
 * addresses from configuration. It is then turned into a session whose student name is either the
 * trimmed name field or the localized guest label.
 */
using TellaDor.Configuration;
using UnityEngine;
using Zenject;
using UnityEngine.Networking;
using System.Linq;

namespace TellaDor.Services.SimNetworkDiscovery

{
    [DisallowMultipleComponent]
    public class SimNetworkDiscovery : NetworkDiscovery
    {

        [Inject]
        void ResolveDependencies(INetworkService networkService, IConfiguration configuration, ILocalizationService localization)
        {
            _networkService = networkService;
            _localization = localization;
            try
            {
                // If the key is missing or reading it throws, friendly_ips stays null and every
                // well-formed broadcast is accepted.
                if (!configuration.TryGetValue("Debug_NetworkWhiteList", out friendly_ips))
                    Debug.LogWarning($"{this} No está configurada la variable {"Debug_NetworkWhiteList"}");
            }
            catch { }
        }

        public override void OnReceivedBroadcast(string fromAddress, string data)
        {
            IStudent b = new BaseStudent();

            string[] ip_port_plainName_simId = data.Split(':');

            if (ip_port_plainName_simId.Length < 5)
            {
                Debug.LogWarning($"OnReceivedBroadcast {fromAddress} - {data} has an unexpected format. I don't show it");
                return;
            }

            // Spaces are stripped from the address field before the whitelist lookup, so padded
            // addresses still match.
            if (friendly_ips != null && !friendly_ips.Contains(ip_port_plainName_simId[0].Replace(" ", "")))
            {
                Debug.Log($"OnReceivedBroadcast {fromAddress} - {data} is not in while list. I don't show it");
                return;
            }
            // Any '-' in the name field makes the sender show as a guest.
            b.Name = ip_port_plainName_simId[2].Contains("-") ? _localization.Get("menu_guest") : ip_port_plainName_simId[2].Trim();

            _networkService.AddSimulationSession(new SimulatorNetSession(
                        ip_port_plainName_simId[0].Replace(" ", ""), ip_port_plainName_simId[1].Replace(" ", ""), 
                        b, ip_port_plainName_simId[3].Replace(" ", ""), ip_port_plainName_simId[4].Replace(" ", "")));
        }

        private ILocalizationService _localization;
        private INetworkService _networkService;
        private string[] friendly_ips;
    }
}
