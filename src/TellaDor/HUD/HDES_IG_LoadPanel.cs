/*
 * Load-panel references: seven sub-panel structs plus texts for load cycles, wasted cargo and tons
 * unloaded. Each nested struct pairs a show flag with one Percent or TonsCargo widget. Each struct
 * is marked serializable, so its fields can be stored with the object that contains it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_LoadPanel : AbstractHComponentDescriptor
    {
        /// <summary>
        /// These fields are value types, so copying cargoPercentInGamePanel into a local and
        /// editing it leaves this field unchanged.
        /// </summary>
        public CargoPercentIGPanel cargoPercentInGamePanel;
        public CargoIGPanel cargoInGamePanel;
        public SandUnloadedOnDumperIGPanel SandUnloadedOnDumperInGamePanel;
        public SandUnloadedOnGroundIGPanel SandUnloadedOnGroundInGamePanel;
        public RocksUnloadedOnGroundIGPanel RocksUnloadedOnGroundInGamePanel;
        public RocksUnloadedOnDumperIGPanel RocksUnloadedOnDumperInGamePanel;
        public MaterialUnloadedOnCrusherIGPanel MaterialUnloadedOnCrusherInGamePanel;
        public Text LoadCycles;
        public Text WastedCargo;
        public Text TonsUnloaded;

        [System.Serializable]
        public struct CargoPercentIGPanel
        {
            /// <summary>
            /// A bool field defaults to false, as does every show field in these structs.
            /// </summary>
            public bool show;
            /// <summary>
            /// Only this sub-panel uses Percent; the other six hold TonsCargo.
            /// </summary>
            public Percent CargoPercent;
        }
        [System.Serializable]
        public struct CargoIGPanel
        {
            public bool show;
            public TonsCargo Cargo;

        }
        [System.Serializable]
        public struct SandUnloadedOnDumperIGPanel
        {
            public bool show;
            public TonsCargo SandUnloadedOnDumper;
        }
        [System.Serializable]
        public struct SandUnloadedOnGroundIGPanel
        {
            public bool show;
            public TonsCargo SandUnloadedOnGround;
        }
        [System.Serializable]
        public struct RocksUnloadedOnGroundIGPanel
        {
            public bool show;
            public TonsCargo RocksUnloadedOnGround;
        }
        [System.Serializable]
        public struct RocksUnloadedOnDumperIGPanel
        {
            public bool show;
            public TonsCargo RocksUnloadedOnDumper;
        }
        [System.Serializable]
        public struct MaterialUnloadedOnCrusherIGPanel
        {
            public bool show;
            public TonsCargo MaterialUnloadedOnCrusher;
        }
    }
}
