/*
 * Writes configuration settings for a given IService.
 */
using UnityEngine;
using TellaDor.Services;

namespace TellaDor.Configuration {
    public interface IConfigurationWritable {
        void Write(IService service, IConfigurationSettings settings);
    }
}
