using UnityEngine;

namespace TellaDor.Services.Passengers {
    /// <summary>
    /// Kind of an interchangeable passenger piece: hair, or a shirt (any piece that is not hair is
    /// dressed as clothes).
    /// </summary>
    public enum TypeAssetPassenger { Piece_Hair, Piece_Shirt }

    /// <summary>
    /// This is an interchangeable piece of a passenger (hair or clothes), with the gender it fits.
    /// </summary>
    public class PieceDescriptor : MonoBehaviour {

        [SerializeField]
        public TypeAssetPassenger _pieceType;

        [SerializeField]
        public GenderType _genderType;
    }
}
