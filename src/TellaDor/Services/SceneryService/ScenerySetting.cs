/*
 * Empty common base; SceneryService's generic setting methods accept only types derived from it.
 */
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    public class ScenerySetting : ConfigurableSetting
    {
    }
}
